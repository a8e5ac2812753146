/*
 * Stand-in for MAPI32.DLL, the Windows mail client's Simple MAPI library. Only MAPISendMail is
 * provided: instead of handing the message to a mail client it writes the message (recipients,
 * subject, text and attachment paths) to a new file in the folder that the environment variable
 * MAPI32_OUTBOX names, and copies each attachment beside it. No mail is sent anywhere.
 * Built by .ci/run: gcc -shared -fPIC -o stubs/mapi/libMAPI32.DLL.so stubs/mapi/mapi32.c
 * (Mono finds it for "MAPI32.DLL" as libMAPI32.DLL.so on LD_LIBRARY_PATH, or copied as MAPI32.DLL
 * beside the program).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_DISK_FULL 4
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define MAPI_E_BAD_RECIPTYPE 15

typedef struct
{
    uint32_t ulReserved;
    uint32_t ulRecipClass;
    char *lpszName;
    char *lpszAddress;
    uint32_t ulEIDSize;
    void *lpEntryID;
} MapiRecipDesc;

typedef struct
{
    uint32_t ulReserved;
    uint32_t flFlags;
    uint32_t nPosition;
    char *lpszPathName;
    char *lpszFileName;
    void *lpFileType;
} MapiFileDesc;

typedef struct
{
    uint32_t ulReserved;
    char *lpszSubject;
    char *lpszNoteText;
    char *lpszMessageType;
    char *lpszDateReceived;
    char *lpszConversationID;
    uint32_t flFlags;
    MapiRecipDesc *lpOriginator;
    uint32_t nRecipCount;
    MapiRecipDesc *lpRecips;
    uint32_t nFileCount;
    MapiFileDesc *lpFiles;
} MapiMessage;

static const char *recip_class_names[] = { "From", "To", "Cc", "Bcc" };

/* Copies src to dst; returns 0 on success, MAPI_E_ATTACHMENT_NOT_FOUND when src can't be read. */
static int copy_file(const char *src, const char *dst)
{
    char buffer[8192];
    size_t n;
    FILE *in = fopen(src, "rb");
    FILE *out;

    if (in == NULL)
        return MAPI_E_ATTACHMENT_NOT_FOUND;
    out = fopen(dst, "wb");
    if (out == NULL)
    {
        fclose(in);
        return MAPI_E_DISK_FULL;
    }
    while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
        fwrite(buffer, 1, n, out);
    fclose(in);
    fclose(out);
    return 0;
}

uint32_t MAPISendMail(uintptr_t session, uintptr_t uiParam, MapiMessage *message, uint32_t flags, uint32_t reserved)
{
    static unsigned counter = 0;
    const char *outbox = getenv("MAPI32_OUTBOX");
    char name[4096];
    char path[4096];
    uint32_t i;
    int result = SUCCESS_SUCCESS;
    FILE *file;

    if (outbox == NULL || *outbox == '\0' || message == NULL)
        return MAPI_E_FAILURE;

    for (i = 0; i < message->nRecipCount; i++)
        if (message->lpRecips[i].ulRecipClass > 3)
            return MAPI_E_BAD_RECIPTYPE;

    for (i = 0; i < message->nFileCount; i++)
        if (message->lpFiles[i].lpszPathName == NULL || access(message->lpFiles[i].lpszPathName, R_OK) != 0)
            return MAPI_E_ATTACHMENT_NOT_FOUND;

    snprintf(name, sizeof name, "message-%ld-%d-%u", (long)time(NULL), (int)getpid(), counter++);
    snprintf(path, sizeof path, "%s/%s.txt", outbox, name);
    file = fopen(path, "w");
    if (file == NULL)
        return MAPI_E_FAILURE;

    for (i = 0; i < message->nRecipCount; i++)
    {
        MapiRecipDesc *recip = &message->lpRecips[i];
        fprintf(file, "%s: %s\n", recip_class_names[recip->ulRecipClass],
                recip->lpszAddress != NULL ? recip->lpszAddress : (recip->lpszName != NULL ? recip->lpszName : ""));
    }
    fprintf(file, "Subject: %s\n", message->lpszSubject != NULL ? message->lpszSubject : "");

    for (i = 0; i < message->nFileCount && result == SUCCESS_SUCCESS; i++)
    {
        MapiFileDesc *attachment = &message->lpFiles[i];
        const char *fileName = attachment->lpszFileName != NULL ? attachment->lpszFileName : "attachment";
        char copy[4096];

        snprintf(copy, sizeof copy, "%s/%s.%u.%s", outbox, name, i + 1, fileName);
        fprintf(file, "Attachment: %s (copied to %s)\n", attachment->lpszPathName, copy);
        result = copy_file(attachment->lpszPathName, copy);
    }

    fprintf(file, "\n%s", message->lpszNoteText != NULL ? message->lpszNoteText : "");
    fclose(file);
    return (uint32_t)result;
}
