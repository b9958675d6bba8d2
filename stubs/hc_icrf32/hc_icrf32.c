/*
 * Stand-in for the card reader's native library hc_icrf32.dll. It is not the reader's code: the
 * reader is a device, so this file keeps a reader's state in memory for the life of the process and
 * lets the program's calls run. It exports, __stdcall, the 13 functions that MainWindow calls.
 *
 * Build: i686-w64-mingw32-gcc -shared -O2 -Wl,--kill-at -o src/bin/Debug/net48/hc_icrf32.dll
 *        stubs/hc_icrf32/hc_icrf32.c
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define EXPORT __declspec(dllexport)

/* Status codes. 0 is success. */
#define ST_OK 0
#define ST_NO_PORT (-1)
#define ST_NOT_OPEN (-2)
#define ST_OUT_OF_RANGE (-3)
#define ST_BAD_PARAM (-4)

/* Room for the 2-byte header and 63 records of 16 bytes that the program can write. */
#define EEPROM_SIZE 1024

static intptr_t last_handle = 0;
static intptr_t open_handle = 0;
static unsigned char eeprom[EEPROM_SIZE];
static unsigned char mode = 0;
static unsigned char config[256][4];
static unsigned char beep_time = 0;
static unsigned short pa_power = 0;
static uint32_t baud_rate = 9600;

static int is_open(intptr_t icdev)
{
    return icdev != 0 && icdev == open_handle;
}

/* Writes the text of a status into msg (128 bytes) and returns its length. */
EXPORT unsigned short __stdcall getErrMsg(short st, short lg, unsigned char *msg)
{
    const char *text;
    char unknown[64];
    (void)lg;   /* English for lg 1; lg 0 gives the same text. */

    switch (st)
    {
    case ST_NO_PORT:
        text = "No reader on this port.";
        break;
    case ST_NOT_OPEN:
        text = "The reader is not connected.";
        break;
    case ST_OUT_OF_RANGE:
        text = "The EEPROM address is out of range.";
        break;
    case ST_BAD_PARAM:
        text = "The parameter is out of range.";
        break;
    default:
        sprintf(unknown, "Unknown status %d.", st);
        text = unknown;
        break;
    }
    strcpy((char *)msg, text);
    return (unsigned short)strlen(text);
}

/* Port 100 is USB and 0 to 15 are serial ports 1 to 16. */
EXPORT intptr_t __stdcall hc_init(short port, uint32_t baud)
{
    (void)baud;
    if (port != 100 && (port < 0 || port > 15))
    {
        return ST_NO_PORT;
    }
    open_handle = ++last_handle;
    return open_handle;
}

EXPORT short __stdcall hc_exit(intptr_t icdev)
{
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    open_handle = 0;
    return ST_OK;
}

EXPORT short __stdcall set_baud(intptr_t icdev, uint32_t baud)
{
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    if (baud != 9600 && baud != 19200 && baud != 38400 && baud != 57600 && baud != 115200)
    {
        return ST_BAD_PARAM;
    }
    baud_rate = baud;
    return ST_OK;
}

/* Fills the 32-byte buffer with the version, padded with NULs. */
EXPORT short __stdcall srd_ver(intptr_t icdev, short len, unsigned char *data_buffer)
{
    (void)len;
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    memset(data_buffer, 0, 32);
    strcpy((char *)data_buffer, "hc_icrf32 stand-in 1.0");
    return ST_OK;
}

EXPORT short __stdcall dv_beep(intptr_t icdev, short time)
{
    (void)time;
    return is_open(icdev) ? ST_OK : ST_NOT_OPEN;
}

static short eeprom_range(intptr_t icdev, short offset, short len)
{
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    if (offset < 0 || len < 0 || offset + len > EEPROM_SIZE)
    {
        return ST_OUT_OF_RANGE;
    }
    return ST_OK;
}

EXPORT short __stdcall swr_eeprom(intptr_t icdev, short offset, short len, unsigned char *data_buffer)
{
    short st = eeprom_range(icdev, offset, len);
    if (st == ST_OK)
    {
        memcpy(eeprom + offset, data_buffer, len);
    }
    return st;
}

EXPORT short __stdcall srd_eeprom(intptr_t icdev, short offset, short len, unsigned char *data_buffer)
{
    short st = eeprom_range(icdev, offset, len);
    if (st == ST_OK)
    {
        memcpy(data_buffer, eeprom + offset, len);
    }
    return st;
}

/* papower is in units of 0.01 dBm. */
EXPORT short __stdcall uhf_TAG_PaPower_Set(intptr_t icdev, unsigned short papower)
{
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    pa_power = papower;
    return ST_OK;
}

EXPORT short __stdcall dv_set_beep(intptr_t icdev, unsigned char times)
{
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    if (times > 200)
    {
        return ST_BAD_PARAM;
    }
    beep_time = times;
    return ST_OK;
}

/* Each ctype has a 4-byte block; type 0 holds the QR flag in [0]. */
EXPORT short __stdcall dv_write_config(intptr_t icdev, unsigned char ctype, unsigned char *data_buffer)
{
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    memcpy(config[ctype], data_buffer, 4);
    return ST_OK;
}

EXPORT short __stdcall dv_read_config(intptr_t icdev, unsigned char ctype, unsigned char *data_buffer)
{
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    memcpy(data_buffer, config[ctype], 4);
    return ST_OK;
}

/* rw 0 reads the mode into rap; rw 1 sets it to wap first. 0 is passive, else active. */
EXPORT short __stdcall dv_convert(intptr_t icdev, unsigned char rw, unsigned char *rap, unsigned char wap)
{
    if (!is_open(icdev))
    {
        return ST_NOT_OPEN;
    }
    if (rw == 1)
    {
        mode = wap;
    }
    *rap = mode;
    return ST_OK;
}
