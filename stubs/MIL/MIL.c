/* Stand-in for MIL.dll (Matrox Imaging Library): the application calls the wizard makes,
   answered from the environment (MIL_DIRECTORY, MIL_VERSION, MIL_CAN_GRAB). */
#include <stdlib.h>
#include <string.h>

#define M_VERSION 5001
#define M_REG_INSTALL_DIR 5432
#define M_REG_DEF_SYSTEM_CAN_GRAB 5414

static int nextApplication = 1;

static const char *setting(const char *name, const char *otherwise)
{
    const char *value = getenv(name);
    return value ? value : otherwise;
}

int MappAlloc(int initFlag, int *applicationId)
{
    *applicationId = nextApplication++;
    return *applicationId;
}

int MappFree(int applicationId)
{
    return 0;
}

int MappInquire(int inquireType, void *userPtr)
{
    switch (inquireType) {
    case M_REG_INSTALL_DIR:
        strcpy((char *)userPtr, setting("MIL_DIRECTORY", ""));
        break;
    case M_VERSION:
        *(double *)userPtr = atof(setting("MIL_VERSION", "0"));
        break;
    case M_REG_DEF_SYSTEM_CAN_GRAB:
        *(int *)userPtr = atoi(setting("MIL_CAN_GRAB", "0"));
        break;
    }
    return 0;
}
