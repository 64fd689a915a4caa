/*
 * Stand-in for the phone's native libraries that obdato calls through DllImport
 * (mapped here by src/App.config): coredll.dll (Windows CE: CreateProcess of
 * iexplore.exe, PlaySound, waveOut volume, windows), cellcore.dll
 * (lineGetGeneralInfo: the IMEI), AdLib.dll (SMS, MMS, mail, drafts) and
 * DXCamera2.dll (camera preview and barcode decoder).
 *
 * Outward actions are appended to the device log (setting OBDATO_DEVICE_LOG,
 * default device.log in the current directory): one line, the action's name
 * then its fields, tab-separated (\ tab CR LF written as \\ \t \r \n).
 * OBDATO_IMEI: the serial number lineGetGeneralInfo reports.
 * OBDATO_SCAN_FILE: what the camera sees; while decoding runs, each line of
 * the file is returned once by GetDecodeResultStr.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;

static const char *setting(const char *name, const char *otherwise)
{
    const char *value = getenv(name);
    return value && *value ? value : otherwise;
}

/* UTF-16 (CharSet.Unicode strings) to a malloc'd UTF-8 string */
static char *utf8(const wchar16 *w)
{
    size_t n = 0, i = 0;
    char *s;
    while (w && w[n])
        n++;
    s = malloc(n * 3 + 1);
    for (; w && *w; w++) {
        uint32_t c = *w;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
        if (c < 0x80)
            s[i++] = c;
        else if (c < 0x800) {
            s[i++] = 0xC0 | c >> 6;
            s[i++] = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            s[i++] = 0xE0 | c >> 12;
            s[i++] = 0x80 | (c >> 6 & 0x3F);
            s[i++] = 0x80 | (c & 0x3F);
        } else {
            s[i++] = 0xF0 | c >> 18;
            s[i++] = 0x80 | (c >> 12 & 0x3F);
            s[i++] = 0x80 | (c >> 6 & 0x3F);
            s[i++] = 0x80 | (c & 0x3F);
        }
    }
    s[i] = 0;
    return s;
}

/* UTF-8 to UTF-16 in w (room for max units, zero-terminated); returns the bytes written */
static size_t utf16(const char *s, wchar16 *w, size_t max)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t i = 0;
    while (*p && i + 2 < max) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more)
            c &= 0x3F >> more;
        for (; more && (*p & 0xC0) == 0x80; more--)
            c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) {
            w[i++] = 0xD800 + ((c - 0x10000) >> 10);
            w[i++] = 0xDC00 + ((c - 0x10000) & 0x3FF);
        } else
            w[i++] = c;
    }
    w[i] = 0;
    return (i + 1) * 2;
}

/* one line in the device log: action, then count UTF-8 fields */
static void device_log(const char *action, int count, ...)
{
    FILE *f = fopen(setting("OBDATO_DEVICE_LOG", "device.log"), "a");
    va_list fields;
    if (!f)
        return;
    fputs(action, f);
    va_start(fields, count);
    while (count--) {
        const char *s = va_arg(fields, const char *);
        fputc('\t', f);
        for (; s && *s; s++) {
            if (*s == '\\')
                fputs("\\\\", f);
            else if (*s == '\t')
                fputs("\\t", f);
            else if (*s == '\r')
                fputs("\\r", f);
            else if (*s == '\n')
                fputs("\\n", f);
            else
                fputc(*s, f);
        }
    }
    va_end(fields);
    fputc('\n', f);
    fclose(f);
}

/* ---- coredll.dll ---- */

int CreateProcess(const char *imageName, const char *cmdLine, void *processAttributes, void *threadAttributes,
                  int inheritHandles, int creationFlags, void *environment, void *currentDir, void *si, void *pi)
{
    device_log("browser", 1, cmdLine);
    return 1;
}

int PlaySound(const char *sound, void *module, int flags)
{
    device_log("sound", 1, sound);
    return 1;
}

static uint32_t volume = 0xFFFFFFFF;

uint32_t waveOutGetVolume(int deviceID, uint32_t *pdwVolume)
{
    *pdwVolume = volume;
    return 0;
}

int waveOutSetVolume(int deviceID, uint32_t dwVolume)
{
    volume = dwVolume;
    return 0;
}

void *GetCapture(void) { return NULL; }
void *GetFocus(void) { return NULL; }
void *FindWindow(const char *className, const char *windowName) { return NULL; }
int SendMessage(void *hWnd, uint32_t message, uint32_t wParam, uint32_t lParam) { return 0; }

/* ---- cellcore.dll: LINEGENERALINFO, serial number size/offset at 36/40, subscriber number at 44/48 ---- */

int lineGetGeneralInfo(void *line, unsigned char *info)
{
    uint32_t total, offset = 52, size;
    wchar16 serial[64];
    memcpy(&total, info, 4);
    size = utf16(setting("OBDATO_IMEI", "490154203237518"), serial, 64);
    if (offset + size > total)
        return -1;
    memcpy(info + offset, serial, size);
    memcpy(info + 36, &size, 4);
    memcpy(info + 40, &offset, 4);
    memset(info + 44, 0, 8);
    offset += size;
    memcpy(info + 4, &offset, 4);
    memcpy(info + 8, &offset, 4);
    return 0;
}

/* ---- AdLib.dll (CharSet.Unicode) ---- */

static void log_wide(const char *action, int count, const wchar16 *a, const wchar16 *b, const wchar16 *c, const wchar16 *d)
{
    char *s[4] = { utf8(a), utf8(b), utf8(c), utf8(d) };
    device_log(action, count, s[0], s[1], s[2], s[3]);
    free(s[0]), free(s[1]), free(s[2]), free(s[3]);
}

int SendSMSMsg(const wchar16 *toMobile, const wchar16 *txt)
{
    log_wide("sms", 2, toMobile, txt, NULL, NULL);
    return 0;
}

int SendMMSMsg(const wchar16 *toMobile, const wchar16 *title, const wchar16 *txt)
{
    log_wide("mms", 3, toMobile, title, txt, NULL);
    return 0;
}

int SendMail(const wchar16 *to, const wchar16 *title, const wchar16 *txt, const wchar16 *account)
{
    log_wide("mail", 4, to, title, txt, account);
    return 0;
}

int MailSaveToDraft(const wchar16 *to, const wchar16 *title, const wchar16 *txt, const wchar16 *account)
{
    log_wide("mail_draft", 4, to, title, txt, account);
    return 0;
}

int SmsSaveToDraft(const wchar16 *received, const wchar16 *title, const wchar16 *content, int flag)
{
    char *s[3] = { utf8(received), utf8(title), utf8(content) }, f[16];
    snprintf(f, sizeof f, "%d", flag);
    device_log("sms_draft", 4, s[0], s[1], s[2], f);
    free(s[0]), free(s[1]), free(s[2]);
    return 0;
}

/* ---- DXCamera2.dll ---- */

static int decoding, zoom;
static FILE *scan;
static wchar16 result[4096];

int StartPreviewCamera(void *hWnd, void *wWnd) { return 1; }

int ReleasePreviewCamera(void)
{
    decoding = 0;
    return 1;
}

/* 1: start decoding, 2: stop, 3: zoom range (2 min, 1 max), 4: set zoom */
int HandleCommandEx(int command, int param1, int param2)
{
    if (command == 1 || command == 2)
        decoding = command == 1;
    else if (command == 3)
        return param1 == 2 ? 10 : 600;
    else if (command == 4)
        zoom = param2;
    return 0;
}

wchar16 *GetDecodeResultStr(void)
{
    char line[4096];
    const char *name = setting("OBDATO_SCAN_FILE", NULL);
    result[0] = 0;
    if (decoding && name && !scan)
        scan = fopen(name, "r");
    if (decoding && scan) {
        clearerr(scan);
        if (fgets(line, sizeof line, scan)) {
            line[strcspn(line, "\r\n")] = 0;
            utf16(line, result, 4096);
        }
    }
    return result;
}

int SetTipsText(const char *tips) { return 1; }
void SetRotateDegree(int degree) {}
void SetDecodeCoder(int qr, int hx, int dm, int ean13) {}
int ThisIsSamsungi718(void) { return 0; }
int ThisIsSamsungi728(void) { return 0; }
int ThisIsSamsungi908E(void) { return 0; }
int ThisIsDopodD830(void) { return 0; }
