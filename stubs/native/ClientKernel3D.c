/*
 * Stands in for ClientKernel3D, the platform's native client kernel that OpenInterface imports.
 * It keeps what the client gives it (callbacks, key, game status) and the users a host told it of,
 * and appends every SendReady, SendNullData and SendData as one line to a log the host names.
 * The KX_ exports let a host or a test play the server's side: they call the very callbacks that
 * ClientInitKX registered, synchronously on the caller's thread.
 * TagUserData and CMD_Command have the layout of src/CMD_SPARROW (Pack = 1).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stddef.h>

#define EXPORT __attribute__((visibility("default")))
#define CHAIRS 4

#pragma pack(push, 1)
typedef struct
{
    uint32_t dwUserID;
    uint16_t wFaceID;
    uint8_t cbGender;
    uint8_t cbMemberOrder;
    uint8_t cbUserStatus;
    uint32_t dwLevelScore;
    int64_t lScore;
    int64_t lGameGold;
    uint16_t szNickName[32];
} TagUserData;

typedef struct
{
    uint16_t wMainCmdID;
    uint16_t wSubCmdID;
} CMD_Command;
#pragma pack(pop)

/* bool of a managed delegate or DllImport is a 4-byte BOOL */
typedef int (*SceneNewCB)(uint8_t status, const void *data, uint16_t size);
typedef void (*SceneCB)(uint8_t status, const void *data, uint16_t size, uint8_t lookonOther);
typedef int (*MessageCB)(CMD_Command cmd, const void *data, uint16_t size);
typedef void (*CloseCB)(void);
typedef int (*TimerCB)(uint16_t chair, uint32_t elapse, uint32_t timerID);
typedef void (*UserCB)(void *user, uint16_t chair, int lookon);

static struct
{
    SceneNewCB sceneNew;
    SceneCB scene;
    MessageCB message;
    CloseCB close;
    TimerCB timer;
    UserCB enter, leave, score, status, memberOrder;
    char *key;
    int exiting;
    int hideUserInfo;
    int allowLookon;
    uint8_t gameStatus;
    uint16_t meChair;
    int seated[CHAIRS];
    TagUserData users[CHAIRS];
} k;

/* The kernel's one receive buffer: a message's payload is valid only during its callback, and the
   next message overwrites it. */
static unsigned char received[65536];

static char *logPath;
static uint16_t levelText[32];

static void LogLine(const char *name, int sub, const void *data, uint16_t size)
{
    FILE *f = logPath ? fopen(logPath, "a") : NULL;
    if (!f)
    {
        return;
    }
    fputs(name, f);
    if (sub >= 0)
    {
        fprintf(f, " %d", sub);
    }
    if (data)
    {
        fputc(' ', f);
        for (int i = 0; i < size; i++)
        {
            fprintf(f, "%02x", ((const unsigned char *)data)[i]);
        }
    }
    fputc('\n', f);
    fclose(f);
}

/* ---- the kernel as OpenInterface imports it ---- */

EXPORT void GameKernInit(void *winID)
{
    (void)winID;
}

EXPORT int InitClientKernel(const char *comLine)
{
    free(k.key);
    k.key = strdup(comLine ? comLine : "");
    k.exiting = 0;
    return 1;
}

EXPORT int DestroyClientKernel(void)
{
    k.exiting = 1;
    return 1;
}

EXPORT void SendReady(void)
{
    LogLine("SendReady", -1, NULL, 0);
}

EXPORT int SendNullData(uint16_t sub)
{
    LogLine("SendNullData", sub, NULL, 0);
    return 1;
}

EXPORT int SendData(uint16_t sub, const void *data, uint16_t size)
{
    LogLine("SendData", sub, data ? data : "", data ? size : 0);
    return 1;
}

EXPORT int IsLookonMode(void)
{
    return 0; /* the stand-in seats only players */
}

EXPORT int GetExitFlags(void)
{
    return k.exiting;
}

EXPORT int IsAllowLookon(void)
{
    return k.allowLookon;
}

EXPORT int IsAllowUserLookon(void)
{
    return k.allowLookon;
}

EXPORT int AllowUserLookon(uint32_t userID, int allowLookon)
{
    (void)userID;
    k.allowLookon = allowLookon != 0;
    return 1;
}

EXPORT const char *GetServerAttribute(void)
{
    return k.key; /* the start line the kernel was given */
}

EXPORT void SetCallCloseGameFrame(CloseCB cb) { k.close = cb; }
EXPORT void SetCallScenebackTemp(SceneNewCB cb) { k.sceneNew = cb; }
EXPORT void SetCallSceneback(SceneCB cb) { k.scene = cb; }
EXPORT void SetCallMessageback(MessageCB cb) { k.message = cb; }
EXPORT void SetCallTimerback(TimerCB cb) { k.timer = cb; }
EXPORT void SetEventUserEnter(UserCB cb) { k.enter = cb; }
EXPORT void SetEventUserLeave(UserCB cb) { k.leave = cb; }
EXPORT void SetEventUserScore(UserCB cb) { k.score = cb; }
EXPORT void SetEventUserStatus(UserCB cb) { k.status = cb; }
EXPORT void SetEventUserMemberOrder(UserCB cb) { k.memberOrder = cb; }

EXPORT TagUserData *GetUserInfo(uint16_t chair)
{
    return chair < CHAIRS && k.seated[chair] ? &k.users[chair] : NULL;
}

EXPORT TagUserData *GetMeUserInfo(uint16_t chair)
{
    (void)chair;
    return GetUserInfo(k.meChair);
}

EXPORT uint16_t GetMeChairID(void)
{
    return k.meChair;
}

EXPORT const uint16_t *GetNickName(const TagUserData *user)
{
    return user ? user->szNickName : NULL;
}

/* Level: one step for each tenfold of the score above 100. */
EXPORT uint16_t GetLevelIndex(uint32_t score)
{
    uint16_t level = 0;
    for (uint32_t s = score / 100; s > 0; s /= 10)
    {
        level++;
    }
    return level;
}

EXPORT const uint16_t *GetLevelDescribe(uint32_t score)
{
    char text[32];
    int n = snprintf(text, sizeof text, "Lv%u", GetLevelIndex(score));
    for (int i = 0; i <= n; i++)
    {
        levelText[i] = (uint16_t)(unsigned char)text[i];
    }
    return levelText;
}

EXPORT int IsHideUserInfo(void)
{
    return k.hideUserInfo;
}

/* The local player sits at view 2. */
EXPORT uint16_t SwitchViewChairID(uint16_t chair)
{
    return chair < CHAIRS ? (uint16_t)((chair + 2 - k.meChair + CHAIRS) % CHAIRS) : chair;
}

EXPORT uint8_t GetGameStatus(void)
{
    return k.gameStatus;
}

EXPORT void SetGameStatus(uint8_t status)
{
    k.gameStatus = status;
}

/* ---- the server's side, for a host or a test ---- */

EXPORT void KX_SetLogPath(const char *path)
{
    free(logPath);
    logPath = path ? strdup(path) : NULL;
}

/* Forgets callbacks, key, flags, status and users (the log path stays). */
EXPORT void KX_Reset(void)
{
    free(k.key);
    memset(&k, 0, sizeof k);
}

EXPORT const char *KX_GetKey(void)
{
    return k.key;
}

EXPORT void KX_SetMeChair(uint16_t chair)
{
    k.meChair = chair;
}

EXPORT void KX_SetHideUserInfo(int hide)
{
    k.hideUserInfo = hide != 0;
}

/* A user sits down: data is a TagUserData (size bytes, the rest zero). */
EXPORT void KX_UserEnter(uint16_t chair, const void *data, int size)
{
    if (chair >= CHAIRS)
    {
        return;
    }
    memset(&k.users[chair], 0, sizeof(TagUserData));
    if (data && size > 0)
    {
        memcpy(&k.users[chair], data, size < (int)sizeof(TagUserData) ? (size_t)size : sizeof(TagUserData));
    }
    k.seated[chair] = 1;
    if (k.enter)
    {
        k.enter(&k.users[chair], chair, 0);
    }
}

EXPORT void KX_UserLeave(uint16_t chair)
{
    if (chair >= CHAIRS || !k.seated[chair])
    {
        return;
    }
    if (k.leave)
    {
        k.leave(&k.users[chair], chair, 0);
    }
    k.seated[chair] = 0;
    memset(&k.users[chair], 0, sizeof(TagUserData));
}

EXPORT void KX_UserStatus(uint16_t chair, uint8_t status)
{
    if (chair >= CHAIRS || !k.seated[chair])
    {
        return;
    }
    k.users[chair].cbUserStatus = status;
    if (k.status)
    {
        k.status(&k.users[chair], chair, 0);
    }
}

EXPORT void KX_UserScore(uint16_t chair, int64_t score, int64_t gold)
{
    if (chair >= CHAIRS || !k.seated[chair])
    {
        return;
    }
    k.users[chair].lScore = score;
    k.users[chair].lGameGold = gold;
    if (k.score)
    {
        k.score(&k.users[chair], chair, 0);
    }
}

/* The table's scene: sets the game status and calls both scene callbacks; returns the first's result. */
EXPORT int KX_GameScene(uint8_t status, const void *data, uint16_t size)
{
    int handled = 0;
    k.gameStatus = status;
    if (k.sceneNew)
    {
        handled = k.sceneNew(status, data, size);
    }
    if (k.scene)
    {
        k.scene(status, data, size, 0);
    }
    return handled;
}

/* A game message: the payload is received into the kernel's buffer; returns the callback's result. */
EXPORT int KX_GameMessage(uint16_t mainCmd, uint16_t subCmd, const void *data, uint16_t size)
{
    if (!k.message)
    {
        return 0;
    }
    if (size)
    {
        memcpy(received, data, size);
    }
    CMD_Command cmd = { mainCmd, subCmd };
    return k.message(cmd, received, size);
}

EXPORT void KX_Close(void)
{
    k.exiting = 1;
    if (k.close)
    {
        k.close();
    }
}
