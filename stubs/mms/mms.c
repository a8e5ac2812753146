/*
 * Stand-in for the native MMS client library (MMS.dll) and the device's MMS server behind it.
 * Only the entry points that MMSUtils.MMSservice declares and the code calls are here.
 *
 * The device is a plain text file named by the environment variable MMS_DEVICE_FILE:
 *
 *     # comment
 *     password = secret      (optional; without it any password but an empty one is taken,
 *                             as a one-time password can't be checked here)
 *     [X1LD0]                (a domain)
 *     SerialNumber = 1234    (a named variable of that domain and its value)
 *
 * Every call reads the file again and a write saves it, so written values persist.
 * Return codes: association >= 0 is a handle, -1 refused (wrong password), -101 device file
 * unreadable; reads and writes 0 ok, -1 no such variable; -101 and below are internal errors.
 *
 * Build: gcc -shared -fPIC -o stubs/mms/libMMS.so stubs/mms/mms.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_LINES 4096
#define MAX_LINE 1024
#define MAX_HANDLES 64

static char lines[MAX_LINES][MAX_LINE];
static int line_count;
static int open_handles[MAX_HANDLES];

static char *trim(char *s)
{
    char *end;
    while (*s == ' ' || *s == '\t')
        s++;
    end = s + strlen(s);
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n'))
        *--end = '\0';
    return s;
}

static int load_device(void)
{
    const char *path = getenv("MMS_DEVICE_FILE");
    FILE *f = path ? fopen(path, "r") : NULL;
    if (!f)
        return -101;
    line_count = 0;
    while (line_count < MAX_LINES && fgets(lines[line_count], MAX_LINE, f))
        line_count++;
    fclose(f);
    return 0;
}

static int save_device(void)
{
    FILE *f = fopen(getenv("MMS_DEVICE_FILE"), "w");
    int i;
    if (!f)
        return -102;
    for (i = 0; i < line_count; i++)
        fputs(lines[i], f);
    fclose(f);
    return 0;
}

/* Splits line i into a section name or a key and value (copies); returns 1 section, 2 key. */
static int parse_line(int i, char *key, char *value)
{
    char buf[MAX_LINE], *s, *eq;
    strcpy(buf, lines[i]);
    s = trim(buf);
    if (*s == '[' && s[strlen(s) - 1] == ']')
    {
        s[strlen(s) - 1] = '\0';
        strcpy(key, s + 1);
        return 1;
    }
    if (*s == '#' || (eq = strchr(s, '=')) == NULL)
        return 0;
    *eq = '\0';
    strcpy(key, trim(s));
    strcpy(value, trim(eq + 1));
    return 2;
}

/* Index of the variable's line in the domain, or -1. */
static int find_variable(const char *domain, const char *variable, char *value)
{
    char key[MAX_LINE];
    int i, kind, inside = 0;
    for (i = 0; i < line_count; i++)
    {
        kind = parse_line(i, key, value);
        if (kind == 1)
            inside = strcmp(key, domain) == 0;
        else if (kind == 2 && inside && strcmp(key, variable) == 0)
            return i;
    }
    return -1;
}

static int valid_handle(int handle)
{
    return handle >= 0 && handle < MAX_HANDLES && open_handles[handle];
}

int Association_Initiate_Auth(const char *serverARName, const char *ipAddr, int tOut, const char *pwd)
{
    char key[MAX_LINE], value[MAX_LINE];
    int i, handle;
    if (load_device() != 0)
        return -101;
    if (!pwd || !*pwd)
        return -1;
    for (i = 0; i < line_count; i++)
    {
        int kind = parse_line(i, key, value);
        if (kind == 1)
            break;
        if (kind == 2 && strcmp(key, "password") == 0 && strcmp(value, pwd) != 0)
            return -1;
    }
    for (handle = 0; handle < MAX_HANDLES; handle++)
    {
        if (!open_handles[handle])
        {
            open_handles[handle] = 1;
            return handle;
        }
    }
    return -103;
}

int Association_Conclude(int connHandle)
{
    if (!valid_handle(connHandle))
        return -104;
    open_handles[connHandle] = 0;
    return 0;
}

/* Lists the domains (class 9, VMD-specific scope 0) as one '\r'-separated string. */
int VMD_GetNameList(int connHandle, short mmsClass, short objScope, const char *domName, int contAfterPres,
    const char *continueAfterName, short *moreFollows, int *numNames, char *names)
{
    char key[MAX_LINE], value[MAX_LINE];
    size_t used = 0, length;
    int i, count = 0;
    if (!valid_handle(connHandle))
        return -104;
    if (mmsClass != 9 || objScope != 0)
        return -105;
    if (load_device() != 0)
        return -101;
    names[0] = '\0';
    for (i = 0; i < line_count; i++)
    {
        if (parse_line(i, key, value) != 1)
            continue;
        length = strlen(key);
        if (used + length + 2 > 3300)
            return -106;
        memcpy(names + used, key, length);
        used += length;
        names[used++] = '\r';
        names[used] = '\0';
        count++;
    }
    *moreFollows = 0;
    *numNames = count;
    return 0;
}

int NamedVariableRead(int connHandle, const char *domainName, const char *variableName, int typeID, char *outStr,
    int newTypeID, unsigned char asn1DataType, unsigned char encClassTag, unsigned char pc)
{
    char value[MAX_LINE];
    if (!valid_handle(connHandle))
        return -104;
    if (load_device() != 0)
        return -101;
    if (find_variable(domainName, variableName, value) < 0)
        return -1;
    strcpy(outStr, value);
    return 0;
}

int NamedVariableWrite(int connHandle, const char *domainName, const char *variableName, int typeID, const char *inStr,
    int newTypeID, unsigned char asn1DataType, unsigned char encClassTag, unsigned char pc)
{
    char value[MAX_LINE];
    int i;
    if (!valid_handle(connHandle))
        return -104;
    if (load_device() != 0)
        return -101;
    i = find_variable(domainName, variableName, value);
    if (i < 0)
        return -1;
    if (strlen(variableName) + strlen(inStr) + 5 > MAX_LINE)
        return -107;
    sprintf(lines[i], "%s = %s\n", variableName, inStr);
    return save_device();
}
