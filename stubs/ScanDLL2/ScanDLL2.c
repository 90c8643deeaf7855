/*
 * Stand-in for the scanner maker's native library ScanDLL2, a device library that is not
 * rebuilt here. Built with gcc for the tests only. Instead of searching the network it lists
 * the scanners named in the environment variable SCANDLL2_SCANNERS: entries separated by ';',
 * each "<model letter> <a.b.c.d> <aa:bb:cc:dd:ee:ff>", e.g. "L 192.168.1.20 00:11:22:33:44:55".
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_SCANNERS 32

typedef struct
{
    char ModelName1;
    unsigned char ip[4];
    unsigned char eth[6];
} ScannerInfo;

static void (*errorCallback)(int);
static void (*foundCallback)(int);
static void (*statusCallback)(int, const char *);
static void (*attachedCallback)(void);

static pthread_t searchThread;
static int searchStarted;
static ScannerInfo scanners[MAX_SCANNERS];
static int numberOfScanners;
static char scanDirectory[1024];
static int blackAndWhite;

/* The search thread: reads the scanner list, then reports how many were found. */
static void *Search(void *unused)
{
    const char *list = getenv("SCANDLL2_SCANNERS");
    char *copy, *entry, *rest;
    unsigned int ip[4], eth[6];
    char model;
    int i;

    (void)unused;
    numberOfScanners = 0;
    if (list != NULL)
    {
        copy = strdup(list);
        for (entry = strtok_r(copy, ";", &rest); entry != NULL && numberOfScanners < MAX_SCANNERS;
             entry = strtok_r(NULL, ";", &rest))
        {
            if (sscanf(entry, " %c %u.%u.%u.%u %x:%x:%x:%x:%x:%x", &model, &ip[0], &ip[1], &ip[2], &ip[3],
                       &eth[0], &eth[1], &eth[2], &eth[3], &eth[4], &eth[5]) != 11)
                continue;
            scanners[numberOfScanners].ModelName1 = model;
            for (i = 0; i < 4; i++)
                scanners[numberOfScanners].ip[i] = (unsigned char)ip[i];
            for (i = 0; i < 6; i++)
                scanners[numberOfScanners].eth[i] = (unsigned char)eth[i];
            numberOfScanners++;
        }
        free(copy);
    }
    foundCallback(numberOfScanners);
    return NULL;
}

int InitiateScanLib(void (*error)(int), void (*found)(int), void (*status)(int, const char *))
{
    if (error == NULL || found == NULL || status == NULL)
        return 1;
    errorCallback = error;
    foundCallback = found;
    statusCallback = status;
    if (pthread_create(&searchThread, NULL, Search, NULL) != 0)
        return 1;
    searchStarted = 1;
    return 0;
}

void AttachedToScanner(void (*attached)(void))
{
    attachedCallback = attached;
}

int GetNumberOfScannerAttached(void)
{
    return numberOfScanners;
}

int GetAttachedScannerInfo(int index, ScannerInfo *info)
{
    if (index < 0 || index >= numberOfScanners)
        return 0;
    *info = scanners[index];
    return 1;
}

void SetScanDirectory(const char *path)
{
    snprintf(scanDirectory, sizeof scanDirectory, "%s", path != NULL ? path : "");
}

void SetBlackAndWhite(int on)
{
    blackAndWhite = on;
}

/* Attaches to the listed scanner with this MAC address and reports its status. */
void SetMacAddress(unsigned char mac1, unsigned char mac2, unsigned char mac3,
                   unsigned char mac4, unsigned char mac5, unsigned char mac6)
{
    unsigned char mac[6] = { mac1, mac2, mac3, mac4, mac5, mac6 };
    char status[1200];
    int i;

    for (i = 0; i < numberOfScanners; i++)
    {
        if (memcmp(scanners[i].eth, mac, sizeof mac) != 0)
            continue;
        if (attachedCallback != NULL)
            attachedCallback();
        snprintf(status, sizeof status, "%u.%u.%u.%u: %s, %s", scanners[i].ip[0], scanners[i].ip[1],
                 scanners[i].ip[2], scanners[i].ip[3], scanDirectory, blackAndWhite ? "black and white" : "colour");
        statusCallback(1, status);
        return;
    }
    errorCallback(1);
}

void TerminateScannerConnection(void)
{
    if (searchStarted)
        pthread_join(searchThread, NULL);
    searchStarted = 0;
    numberOfScanners = 0;
    errorCallback = NULL;
    foundCallback = NULL;
    statusCallback = NULL;
    attachedCallback = NULL;
}
