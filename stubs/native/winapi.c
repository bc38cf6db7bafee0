/*
 * Stand-in for the Windows DLLs the program calls: winspool.drv (print spooler),
 * setupapi.dll and newdev.dll (device manager), user32.dll (windows, menus) and
 * kernel32.dll (GetModuleFileName). build.sh compiles this one file into a shared
 * library and places it under each of those file names.
 *
 * Every answer comes from the stand-in state folder named by $STANDIN_STATE
 * (see stubs/README-standins.md for its format); deletions rewrite it.
 * Strings are UTF-8 char* (what Mono passes for CharSet.Auto/Ansi on Linux).
 * Errors are reported through errno, which Mono reads for SetLastError=true.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <ftw.h>
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;

#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_LEVEL 124
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_INVALID_USER_BUFFER 1784
#define ERROR_UNKNOWN_PRINTPROCESSOR 1798
#define ERROR_INVALID_PRINTER_NAME 1801
#define ERROR_INVALID_FORM_NAME 1902
#define ERROR_NO_SUCH_DEVINST 0xE000020B

/* ---------- state files ---------- */

typedef struct { char **v; int n; } lines_t;

static void lines_free(lines_t *l)
{
    for (int i = 0; i < l->n; i++) free(l->v[i]);
    free(l->v);
    l->v = NULL; l->n = 0;
}

static char *state_path(const char *file)
{
    const char *dir = getenv("STANDIN_STATE");
    if (!dir || !*dir) return NULL;
    char *p;
    if (asprintf(&p, "%s/%s", dir, file) < 0) return NULL;
    return p;
}

/* Reads a state file into lines (without trailing newline / CR). Missing file = no lines. */
static lines_t read_lines(const char *file)
{
    lines_t l = { NULL, 0 };
    char *path = state_path(file);
    if (!path) return l;
    FILE *f = fopen(path, "r");
    free(path);
    if (!f) return l;
    char *buf = NULL; size_t cap = 0; ssize_t len;
    while ((len = getline(&buf, &cap, f)) >= 0) {
        while (len > 0 && (buf[len - 1] == '\n' || buf[len - 1] == '\r')) buf[--len] = 0;
        l.v = realloc(l.v, sizeof(char *) * (l.n + 1));
        l.v[l.n++] = strdup(buf);
    }
    free(buf);
    fclose(f);
    return l;
}

static int write_lines(const char *file, lines_t *l)
{
    char *path = state_path(file), *tmp;
    if (!path) return -1;
    if (asprintf(&tmp, "%s.tmp%d", path, (int)getpid()) < 0) { free(path); return -1; }
    FILE *f = fopen(tmp, "w");
    int rc = -1;
    if (f) {
        for (int i = 0; i < l->n; i++)
            if (l->v[i]) fprintf(f, "%s\n", l->v[i]);
        if (fclose(f) == 0 && rename(tmp, path) == 0) rc = 0;
    }
    free(tmp); free(path);
    return rc;
}

static void line_remove(lines_t *l, int i)
{
    free(l->v[i]);
    l->v[i] = NULL;
}

static const char *trim_left(const char *s) { while (*s == ' ' || *s == '\t') s++; return s; }

static int is_blank_or_comment(const char *s)
{
    s = trim_left(s);
    return *s == 0 || *s == '#' || *s == ';';
}

/* "[name]" -> name (malloc'd), else NULL */
static char *section_name(const char *s)
{
    s = trim_left(s);
    if (*s != '[') return NULL;
    const char *e = strrchr(s, ']');
    if (!e || e < s) return NULL;
    return strndup(s + 1, e - s - 1);
}

/* Finds section [name] (case-insensitive): sets *first (header line) and *end (one past last line). */
static int find_section(lines_t *l, const char *name, int *first, int *end)
{
    for (int i = 0; i < l->n; i++) {
        if (!l->v[i]) continue;
        char *s = section_name(l->v[i]);
        if (!s) continue;
        int eq = strcasecmp(s, name) == 0;
        free(s);
        if (!eq) continue;
        int j = i + 1;
        while (j < l->n) {
            char *t = l->v[j] ? section_name(l->v[j]) : NULL;
            if (t) { free(t); break; }
            j++;
        }
        *first = i; *end = j;
        return 1;
    }
    return 0;
}

/* If line is "key=value" with key equal (case-insensitive) to key, returns value, else NULL. */
static const char *line_value(const char *line, const char *key)
{
    if (!line || is_blank_or_comment(line)) return NULL;
    const char *s = trim_left(line);
    size_t k = strlen(key);
    if (strncasecmp(s, key, k) != 0) return NULL;
    s += k;
    while (*s == ' ' || *s == '\t') s++;
    if (*s != '=') return NULL;
    return trim_left(s + 1);
}

static const char *section_get(lines_t *l, int first, int end, const char *key)
{
    for (int i = first + 1; i < end; i++) {
        const char *v = line_value(l->v[i], key);
        if (v) return v;
    }
    return NULL;
}

static DWORD section_get_u32(lines_t *l, int first, int end, const char *key)
{
    const char *v = section_get(l, first, end, key);
    return v ? (DWORD)strtoul(v, NULL, 0) : 0;
}

/* ---------- Mono registry (MONO_REGISTRY_PATH) ---------- */

static int rm_entry(const char *p, const struct stat *sb, int flag, struct FTW *ftw)
{
    (void)sb; (void)flag; (void)ftw;
    return remove(p);
}

/* Deletes HKLM\<subkey> with its subkeys from Mono's file registry, as Windows does when
 * the object the key describes is removed. Mono stores key folders in lower case. */
static void registry_delete_hklm(const char *subkey)
{
    const char *root = getenv("MONO_REGISTRY_PATH");
    if (!root || !*root || !subkey || !*subkey) return;
    char *p;
    if (asprintf(&p, "%s/LocalMachine/%s", root, subkey) < 0) return;
    for (char *c = p + strlen(root) + 14; *c; c++) {
        if (*c == '\\') *c = '/';
        else if (*c >= 'A' && *c <= 'Z') *c += 'a' - 'A';
    }
    nftw(p, rm_entry, 16, FTW_DEPTH | FTW_PHYS);
    free(p);
}

/* ---------- winspool.drv ---------- */

#define PRINTER_MAGIC 0x50524e54u

typedef struct {
    uint32_t magic;
    char *name;
} printer_handle;

typedef struct {
    DWORD cbSize;
    uint8_t *pDatatype;
    void *pDevMode;
    DWORD DesiredAccess;
} PRINTER_DEFAULTS_stub;

typedef struct {
    char *pServerName;
    char *pPrinterName;
    char *pShareName;
    char *pPortName;
    char *pDriverName;
    char *pComment;
    char *pLocation;
    void *pDevMode;
    char *pSepFile;
    char *pPrintProcessor;
    char *pDatatype;
    char *pParameters;
    void *pSecurityDescriptor;
    DWORD Attributes;
    DWORD Priority;
    DWORD DefaultPriority;
    DWORD StartTime;
    DWORD UntilTime;
    DWORD Status;
    DWORD cJobs;
    DWORD AveragePPM;
} PRINTER_INFO_2;

static printer_handle *printer_of(void *h)
{
    printer_handle *p = h;
    if (!p || p->magic != PRINTER_MAGIC) return NULL;
    return p;
}

int OpenPrinter(const char *pPrinterName, void **phPrinter, void *pDefault)
{
    (void)pDefault;
    if (phPrinter) *phPrinter = NULL;
    if (!phPrinter || !pPrinterName) { errno = ERROR_INVALID_PARAMETER; return 0; }
    lines_t l = read_lines("printers");
    int a, b, found = find_section(&l, pPrinterName, &a, &b);
    lines_free(&l);
    if (!found) { errno = ERROR_INVALID_PRINTER_NAME; return 0; }
    printer_handle *p = calloc(1, sizeof *p);
    p->magic = PRINTER_MAGIC;
    p->name = strdup(pPrinterName);
    *phPrinter = p;
    return 1;
}

BOOL ClosePrinter(void *hPrinter)
{
    printer_handle *p = printer_of(hPrinter);
    if (!p) { errno = ERROR_INVALID_HANDLE; return 0; }
    p->magic = 0;
    free(p->name);
    free(p);
    return 1;
}

BOOL GetPrinter(void *hPrinter, DWORD Level, uint8_t *pPrinter, DWORD cbBuf, DWORD *pcbNeeded)
{
    printer_handle *p = printer_of(hPrinter);
    if (!p) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (Level != 2) { errno = ERROR_INVALID_LEVEL; return 0; }
    lines_t l = read_lines("printers");
    int a, b;
    if (!find_section(&l, p->name, &a, &b)) { lines_free(&l); errno = ERROR_INVALID_PRINTER_NAME; return 0; }

    char *name = section_name(l.v[a]);
    const char *str[11] = {
        NULL, name,
        section_get(&l, a, b, "ShareName"), section_get(&l, a, b, "PortName"),
        section_get(&l, a, b, "DriverName"), section_get(&l, a, b, "Comment"),
        section_get(&l, a, b, "Location"), section_get(&l, a, b, "SepFile"),
        section_get(&l, a, b, "PrintProcessor"), section_get(&l, a, b, "Datatype"),
        section_get(&l, a, b, "Parameters")
    };
    size_t need = sizeof(PRINTER_INFO_2);
    for (int i = 0; i < 11; i++) if (str[i]) need += strlen(str[i]) + 1;
    if (pcbNeeded) *pcbNeeded = (DWORD)need;
    if (!pPrinter || cbBuf < need) {
        free(name); lines_free(&l);
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }

    PRINTER_INFO_2 *pi = (PRINTER_INFO_2 *)pPrinter;
    memset(pi, 0, sizeof *pi);
    char *out = (char *)pPrinter + sizeof(PRINTER_INFO_2);
    char **field[11] = { &pi->pServerName, &pi->pPrinterName, &pi->pShareName, &pi->pPortName,
                         &pi->pDriverName, &pi->pComment, &pi->pLocation, &pi->pSepFile,
                         &pi->pPrintProcessor, &pi->pDatatype, &pi->pParameters };
    for (int i = 0; i < 11; i++) {
        if (!str[i]) continue;
        size_t n = strlen(str[i]) + 1;
        memcpy(out, str[i], n);
        *field[i] = out;
        out += n;
    }
    pi->Attributes = section_get_u32(&l, a, b, "Attributes");
    pi->Priority = section_get_u32(&l, a, b, "Priority");
    pi->DefaultPriority = section_get_u32(&l, a, b, "DefaultPriority");
    pi->StartTime = section_get_u32(&l, a, b, "StartTime");
    pi->UntilTime = section_get_u32(&l, a, b, "UntilTime");
    pi->Status = section_get_u32(&l, a, b, "Status");
    pi->cJobs = section_get_u32(&l, a, b, "cJobs");
    pi->AveragePPM = section_get_u32(&l, a, b, "AveragePPM");
    free(name);
    lines_free(&l);
    return 1;
}

/* Removes the form from the printer's PrinterPaperNames[] list. */
BOOL DeleteForm(void *hPrinter, const char *pFormName)
{
    printer_handle *p = printer_of(hPrinter);
    if (!p) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!pFormName) { errno = ERROR_INVALID_PARAMETER; return 0; }
    lines_t l = read_lines("printers");
    int a, b, done = 0;
    if (find_section(&l, p->name, &a, &b)) {
        for (int i = a + 1; i < b && !done; i++) {
            const char *v = line_value(l.v[i], "PrinterPaperNames[]");
            if (v && strcasecmp(v, pFormName) == 0) { line_remove(&l, i); done = 1; }
        }
    }
    if (done) write_lines("printers", &l);
    lines_free(&l);
    if (!done) { errno = ERROR_INVALID_FORM_NAME; return 0; }
    return 1;
}

static const char *default_env(const char *pEnvironment)
{
    return (pEnvironment && *pEnvironment) ? pEnvironment : "Windows x64";
}

/* Removes the print processor named pPrintProcessorName (its DLL file stays, as on Windows). */
int DeletePrintProcessor(const char *pName, const char *pEnvironment, const char *pPrintProcessorName)
{
    (void)pName;
    if (!pPrintProcessorName) { errno = ERROR_INVALID_PARAMETER; return 0; }
    const char *env = default_env(pEnvironment);
    lines_t l = read_lines("printprocessors");
    int done = 0;
    for (int i = 0; i < l.n && !done; i++) {
        char *name = l.v[i] ? section_name(l.v[i]) : NULL;
        if (!name) continue;
        int a = i, b = i + 1;
        for (char *t; b < l.n && !(l.v[b] && (t = section_name(l.v[b])) && (free(t), 1)); b++)
            ;
        const char *e = section_get(&l, a, b, "Environment");
        if (strcasecmp(e ? e : "Windows x64", env) == 0 && strcasecmp(name, pPrintProcessorName) == 0) {
            for (int j = a; j < b; j++) if (l.v[j]) line_remove(&l, j);
            char *key;
            if (asprintf(&key, "SYSTEM\\CurrentControlSet\\Control\\Print\\Environments\\%s\\Print Processors\\%s", env, name) >= 0) {
                registry_delete_hklm(key);
                free(key);
            }
            done = 1;
        }
        free(name);
    }
    if (done) write_lines("printprocessors", &l);
    lines_free(&l);
    if (!done) { errno = ERROR_UNKNOWN_PRINTPROCESSOR; return 0; }
    return 1;
}

/* The folder of print processor DLLs: <state>/prtprocs/x64 or <state>/prtprocs/w32x86. */
BOOL GetPrintProcessorDirectory(const char *pName, const char *pEnvironment, DWORD Level,
                                char *pPrintProcessorInfo, DWORD cbBuf, DWORD *pcbNeeded)
{
    (void)pName;
    if (Level != 1) { errno = ERROR_INVALID_LEVEL; return 0; }
    const char *env = default_env(pEnvironment);
    const char *sub;
    if (strcasecmp(env, "Windows x64") == 0) sub = "x64";
    else if (strcasecmp(env, "Windows NT x86") == 0) sub = "w32x86";
    else { errno = ERROR_INVALID_PARAMETER; return 0; }
    char *rel, *dir;
    if (asprintf(&rel, "prtprocs/%s", sub) < 0) return 0;
    dir = state_path(rel);
    free(rel);
    if (!dir) { errno = ERROR_INVALID_PARAMETER; return 0; }
    size_t need = strlen(dir) + 1;
    if (pcbNeeded) *pcbNeeded = (DWORD)need;
    if (!pPrintProcessorInfo || cbBuf < need) { free(dir); errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    memcpy(pPrintProcessorInfo, dir, need);
    free(dir);
    return 1;
}

/* ---------- user32.dll ---------- */

/* Top-level windows: lines "<visible 0|1><TAB><title>" in <state>/windows; handle = line number. */
typedef struct { int visible; char *title; } window_t;

static int read_windows(window_t **out)
{
    lines_t l = read_lines("windows");
    window_t *w = NULL;
    int n = 0;
    for (int i = 0; i < l.n; i++) {
        if (is_blank_or_comment(l.v[i])) continue;
        char *tab = strchr(l.v[i], '\t');
        w = realloc(w, sizeof *w * (n + 1));
        w[n].visible = atoi(l.v[i]) != 0;
        w[n].title = strdup(tab ? tab + 1 : "");
        n++;
    }
    lines_free(&l);
    *out = w;
    return n;
}

static void free_windows(window_t *w, int n)
{
    for (int i = 0; i < n; i++) free(w[i].title);
    free(w);
}

void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
    (void)lpClassName;
    window_t *w;
    int n = read_windows(&w);
    intptr_t h = 0;
    for (int i = 0; i < n && !h; i++)
        if (!lpWindowName || strcmp(w[i].title, lpWindowName) == 0) h = i + 1;
    free_windows(w, n);
    return (void *)h;
}

void *GetWindow(void *hWnd, DWORD uCmd)
{
    window_t *w;
    int n = read_windows(&w);
    free_windows(w, n);
    intptr_t h = (intptr_t)hWnd, r = 0;
    switch (uCmd) {
    case 0: r = n > 0 ? 1 : 0; break;                 /* GW_HWNDFIRST */
    case 1: r = n; break;                             /* GW_HWNDLAST */
    case 2: r = (h >= 1 && h < n) ? h + 1 : 0; break; /* GW_HWNDNEXT */
    case 3: r = (h > 1 && h <= n) ? h - 1 : 0; break; /* GW_HWNDPREV */
    default: r = 0;
    }
    return (void *)r;
}

static window_t *window_of(intptr_t h, window_t *w, int n)
{
    return (h >= 1 && h <= n) ? &w[h - 1] : NULL;
}

int GetWindowTextLength(void *hWnd)
{
    window_t *w;
    int n = read_windows(&w);
    window_t *x = window_of((intptr_t)hWnd, w, n);
    int len = x ? (int)strlen(x->title) : 0;
    free_windows(w, n);
    if (!x) errno = 1400; /* ERROR_INVALID_WINDOW_HANDLE */
    return len;
}

int GetWindowText(void *hWnd, char *lpString, int nMaxCount)
{
    window_t *w;
    int n = read_windows(&w);
    window_t *x = window_of((intptr_t)hWnd, w, n);
    int len = 0;
    if (lpString && nMaxCount > 0) {
        if (x) {
            len = (int)strlen(x->title);
            if (len > nMaxCount - 1) {
                len = nMaxCount - 1;
                while (len > 0 && ((unsigned char)x->title[len] & 0xC0) == 0x80) len--; /* keep UTF-8 whole */
            }
            memcpy(lpString, x->title, len);
        }
        lpString[len] = 0;
    }
    free_windows(w, n);
    return len;
}

BOOL IsWindowVisible(void *hWnd)
{
    window_t *w;
    int n = read_windows(&w);
    window_t *x = window_of((intptr_t)hWnd, w, n);
    BOOL v = x ? x->visible : 0;
    free_windows(w, n);
    return v;
}

/* The program's own window: menus and messages succeed and change nothing. */
void *GetSystemMenu(void *hWnd, BOOL bRevert)
{
    (void)hWnd;
    return bRevert ? NULL : (void *)(intptr_t)0x4D454E55;
}

BOOL InsertMenu(void *hMenu, int uPosition, int uFlags, int uIDNewItem, const char *lpNewItem)
{
    (void)uPosition; (void)uFlags; (void)uIDNewItem; (void)lpNewItem;
    return hMenu != NULL;
}

intptr_t SendMessage(void *hWnd, int Msg, intptr_t wParam, void *lParam)
{
    (void)hWnd; (void)Msg; (void)wParam; (void)lParam;
    return 1;
}

/* ---------- kernel32.dll ---------- */

/* The running program: the first argument of this process ending in .exe (Mono runs
 * "mono [options] Program.exe"), else the process image. */
DWORD GetModuleFileName(void *hModule, char *lpFilename, DWORD nSize)
{
    (void)hModule;
    char path[PATH_MAX] = "";
    FILE *f = fopen("/proc/self/cmdline", "r");
    if (f) {
        char arg[PATH_MAX];
        int i = 0, c, first = 1;
        while ((c = fgetc(f)) != EOF && !*path) {
            if (i < PATH_MAX - 1) arg[i++] = (char)c;
            if (c != 0) continue;
            arg[i] = 0;
            size_t n = strlen(arg);
            if (!first && n > 4 && strcasecmp(arg + n - 4, ".exe") == 0)
                if (!realpath(arg, path)) snprintf(path, sizeof path, "%s", arg);
            first = 0;
            i = 0;
        }
        fclose(f);
    }
    if (!*path) {
        ssize_t n = readlink("/proc/self/exe", path, sizeof path - 1);
        if (n < 0) { errno = ERROR_INVALID_HANDLE; return 0; }
        path[n] = 0;
    }
    if (!lpFilename || nSize == 0) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    size_t len = strlen(path);
    if (len >= nSize) {
        memcpy(lpFilename, path, nSize - 1);
        lpFilename[nSize - 1] = 0;
        errno = ERROR_INSUFFICIENT_BUFFER;
        return nSize;
    }
    memcpy(lpFilename, path, len + 1);
    return (DWORD)len;
}

/* ---------- setupapi.dll, newdev.dll ---------- */

#define DEVSET_MAGIC 0x44455653u

typedef struct {
    uint32_t magic;
    int n;
    char **ids;
} devset;

typedef struct {
    DWORD cbSize;
    uint8_t ClassGuid[16];
    DWORD DevInst;
    uintptr_t Reserved;
} SP_DEVINFO_DATA;

static devset *devset_of(void *h)
{
    devset *s = h;
    if (!s || s == (void *)(intptr_t)-1 || s->magic != DEVSET_MAGIC) return NULL;
    return s;
}

/* All devices of <state>/devices (one instance id a line) whose id contains Enumerator,
 * ignoring case; a NULL or empty Enumerator gives all of them. */
void *SetupDiGetClassDevs(const void *ClassGuid, const char *Enumerator, void *hwndParent, DWORD Flags)
{
    (void)ClassGuid; (void)hwndParent; (void)Flags;
    devset *s = calloc(1, sizeof *s);
    s->magic = DEVSET_MAGIC;
    lines_t l = read_lines("devices");
    for (int i = 0; i < l.n; i++) {
        if (is_blank_or_comment(l.v[i])) continue;
        const char *id = trim_left(l.v[i]);
        if (Enumerator && *Enumerator && !strcasestr(id, Enumerator)) continue;
        s->ids = realloc(s->ids, sizeof(char *) * (s->n + 1));
        s->ids[s->n++] = strdup(id);
    }
    lines_free(&l);
    return s;
}

BOOL SetupDiEnumDeviceInfo(void *DeviceInfoSet, DWORD MemberIndex, SP_DEVINFO_DATA *DeviceInfoData)
{
    devset *s = devset_of(DeviceInfoSet);
    if (!s) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!DeviceInfoData || DeviceInfoData->cbSize != sizeof(SP_DEVINFO_DATA)) { errno = ERROR_INVALID_USER_BUFFER; return 0; }
    if (MemberIndex >= (DWORD)s->n) { errno = ERROR_NO_MORE_ITEMS; return 0; }
    memset(DeviceInfoData->ClassGuid, 0, 16);
    DeviceInfoData->DevInst = MemberIndex + 1;
    DeviceInfoData->Reserved = 0;
    return 1;
}

static const char *device_id(devset *s, SP_DEVINFO_DATA *d)
{
    if (!s || !d || d->cbSize != sizeof(SP_DEVINFO_DATA)) return NULL;
    if (d->DevInst < 1 || d->DevInst > (DWORD)s->n) return NULL;
    return s->ids[d->DevInst - 1];
}

BOOL SetupDiGetDeviceInstanceId(void *DeviceInfoSet, SP_DEVINFO_DATA *DeviceInfoData,
                                char *DeviceInstanceId, DWORD DeviceInstanceIdSize, DWORD *RequiredSize)
{
    devset *s = devset_of(DeviceInfoSet);
    if (!s) { errno = ERROR_INVALID_HANDLE; return 0; }
    const char *id = device_id(s, DeviceInfoData);
    if (!id) { errno = ERROR_INVALID_PARAMETER; return 0; }
    DWORD need = (DWORD)strlen(id) + 1;
    if (RequiredSize) *RequiredSize = need;
    if (!DeviceInstanceId || DeviceInstanceIdSize < need) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    memcpy(DeviceInstanceId, id, need);
    return 1;
}

BOOL SetupDiDestroyDeviceInfoList(void *DeviceInfoSet)
{
    devset *s = devset_of(DeviceInfoSet);
    if (!s) { errno = ERROR_INVALID_HANDLE; return 0; }
    for (int i = 0; i < s->n; i++) free(s->ids[i]);
    free(s->ids);
    s->magic = 0;
    free(s);
    return 1;
}

/* Removes the device from <state>/devices and its key under HKLM\SYSTEM\CurrentControlSet\Enum. */
BOOL DiUninstallDevice(void *hwndParent, void *DeviceInfoSet, SP_DEVINFO_DATA *DeviceInfoData,
                       DWORD Flags, BOOL *NeedReboot)
{
    (void)hwndParent; (void)Flags;
    devset *s = devset_of(DeviceInfoSet);
    if (!s) { errno = ERROR_INVALID_HANDLE; return 0; }
    const char *id = device_id(s, DeviceInfoData);
    if (!id) { errno = ERROR_INVALID_PARAMETER; return 0; }
    lines_t l = read_lines("devices");
    int done = 0;
    for (int i = 0; i < l.n; i++)
        if (!is_blank_or_comment(l.v[i]) && strcasecmp(trim_left(l.v[i]), id) == 0) { line_remove(&l, i); done = 1; }
    if (done) write_lines("devices", &l);
    lines_free(&l);
    if (!done) { errno = ERROR_NO_SUCH_DEVINST; return 0; }
    char *key;
    if (asprintf(&key, "SYSTEM\\CurrentControlSet\\Enum\\%s", id) >= 0) { registry_delete_hklm(key); free(key); }
    if (NeedReboot) *NeedReboot = 0;
    return 1;
}
