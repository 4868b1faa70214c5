/*
 * 替身（stand-in）：USBCAN2适配器驱动ControlCAN.dll的替身，不是厂家的驱动，也不连接任何设备。
 * 构建时由gcc编译为total.exe旁的libControlCAN.so，Mono把DllImport("ControlCAN.dll")解析到它。
 * 只导出ClassCan声明并调用的函数，结构体布局与ClassCan一致；返回1为成功，0为失败。
 * 一个类型4（USBCAN2）的设备，两个通道。初始化需先打开设备，启动需先初始化。
 * 在通道上发送的帧回到该通道的接收队列。环境变量CONTROLCAN_REPLAY指向文本文件时，
 * 每个已启动的通道自VCI_StartCAN起每10 ms再收到文件中的下一帧，读完后从头再来；
 * 文件每行一帧：十六进制ID，其后最多8个十六进制数据字节，以空格分隔（ID大于0x7FF为扩展帧）。
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define DEVICE_TYPE 4
#define CHANNEL_NUM 2
#define QUEUE_LEN 100000
#define ERR_DEVICENOTOPEN 0x0400

typedef struct {
    unsigned int ID;
    unsigned int TimeStamp;
    unsigned char TimeFlag;
    unsigned char SendType;
    unsigned char RemoteFlag;
    unsigned char ExternFlag;
    unsigned char DataLen;
    unsigned char Data[8];
    unsigned char Reserved[3];
} VCI_CAN_OBJ;

typedef struct {
    unsigned int AccCode;
    unsigned int AccMask;
    unsigned int Reserved;
    unsigned char Filter;
    unsigned char Timing0;
    unsigned char Timing1;
    unsigned char Mode;
} VCI_INIT_CONFIG;

typedef struct {
    unsigned int ErrCode;
    unsigned char Passive_ErrData1;
    unsigned char Passive_ErrData2;
    unsigned char Passive_ErrData3;
    unsigned char ArLost_ErrData;
} VCI_ERR_INFO;

typedef struct {
    int inited;
    int started;
    double start_ms;            /* VCI_StartCAN的时刻 */
    unsigned long replayed;     /* 已放入队列的回放帧数 */
    VCI_CAN_OBJ queue[QUEUE_LEN];
    unsigned int head, count;
} CHANNEL;

static int device_open;
static unsigned int last_error;
static CHANNEL channels[CHANNEL_NUM];
static VCI_CAN_OBJ *replay_frames;
static unsigned long replay_count;

static double now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

static CHANNEL *get_channel(unsigned int type, unsigned int ind, unsigned int can)
{
    if (type != DEVICE_TYPE || ind != 0 || can >= CHANNEL_NUM || !device_open) {
        last_error = ERR_DEVICENOTOPEN;
        return NULL;
    }
    return &channels[can];
}

static void push(CHANNEL *ch, const VCI_CAN_OBJ *frame, double at_ms)
{
    if (ch->count == QUEUE_LEN)
        return;                 /* 队列满，丢弃 */
    VCI_CAN_OBJ *slot = &ch->queue[(ch->head + ch->count) % QUEUE_LEN];
    *slot = *frame;
    slot->TimeStamp = (unsigned int)((at_ms - ch->start_ms) * 10);    /* 0.1 ms */
    slot->TimeFlag = 1;
    ch->count++;
}

/* 把到期的回放帧放入队列 */
static void replay(CHANNEL *ch)
{
    if (!ch->started || replay_count == 0)
        return;
    unsigned long due = (unsigned long)((now_ms() - ch->start_ms) / 10) + 1;
    for (; ch->replayed < due; ch->replayed++)
        push(ch, &replay_frames[ch->replayed % replay_count], ch->start_ms + ch->replayed * 10.0);
}

static void load_replay(void)
{
    const char *path = getenv("CONTROLCAN_REPLAY");
    char line[256];
    FILE *f;
    free(replay_frames);
    replay_frames = NULL;
    replay_count = 0;
    if (path == NULL || (f = fopen(path, "r")) == NULL)
        return;
    while (fgets(line, sizeof line, f) != NULL) {
        VCI_CAN_OBJ frame;
        char *p = line, *end;
        memset(&frame, 0, sizeof frame);
        frame.ID = (unsigned int)strtoul(p, &end, 16);
        if (end == p)
            continue;           /* 空行 */
        frame.ExternFlag = frame.ID > 0x7FF;
        for (p = end; frame.DataLen < 8; p = end) {
            unsigned long b = strtoul(p, &end, 16);
            if (end == p)
                break;
            frame.Data[frame.DataLen++] = (unsigned char)b;
        }
        replay_frames = realloc(replay_frames, (replay_count + 1) * sizeof frame);
        replay_frames[replay_count++] = frame;
    }
    fclose(f);
}

unsigned int VCI_OpenDevice(unsigned int type, unsigned int ind, unsigned int reserved)
{
    (void)reserved;
    if (type != DEVICE_TYPE || ind != 0)
        return 0;
    device_open = 1;
    return 1;
}

unsigned int VCI_CloseDevice(unsigned int type, unsigned int ind)
{
    if (get_channel(type, ind, 0) == NULL)
        return 0;
    device_open = 0;
    memset(channels, 0, sizeof channels);
    return 1;
}

unsigned int VCI_InitCAN(unsigned int type, unsigned int ind, unsigned int can, VCI_INIT_CONFIG *config)
{
    CHANNEL *ch = get_channel(type, ind, can);
    (void)config;
    if (ch == NULL)
        return 0;
    memset(ch, 0, sizeof *ch);
    ch->inited = 1;
    return 1;
}

unsigned int VCI_StartCAN(unsigned int type, unsigned int ind, unsigned int can)
{
    CHANNEL *ch = get_channel(type, ind, can);
    if (ch == NULL || !ch->inited)
        return 0;
    load_replay();
    ch->started = 1;
    ch->start_ms = now_ms();
    ch->replayed = 0;
    return 1;
}

unsigned int VCI_ClearBuffer(unsigned int type, unsigned int ind, unsigned int can)
{
    CHANNEL *ch = get_channel(type, ind, can);
    if (ch == NULL)
        return 0;
    ch->head = ch->count = 0;
    return 1;
}

unsigned int VCI_Transmit(unsigned int type, unsigned int ind, unsigned int can, VCI_CAN_OBJ *send, unsigned int len)
{
    CHANNEL *ch = get_channel(type, ind, can);
    unsigned int i;
    if (ch == NULL || !ch->started) {
        last_error = ERR_DEVICENOTOPEN;
        return 0;
    }
    replay(ch);
    for (i = 0; i < len; i++)
        push(ch, &send[i], now_ms());
    return len;
}

unsigned int VCI_GetReceiveNum(unsigned int type, unsigned int ind, unsigned int can)
{
    CHANNEL *ch = get_channel(type, ind, can);
    if (ch == NULL)
        return 0;
    replay(ch);
    return ch->count;
}

unsigned int VCI_Receive(unsigned int type, unsigned int ind, unsigned int can, VCI_CAN_OBJ *receive, unsigned int len, int wait)
{
    CHANNEL *ch = get_channel(type, ind, can);
    unsigned int n;
    (void)wait;
    if (ch == NULL)
        return 0;
    replay(ch);
    for (n = 0; n < len && ch->count > 0; n++) {
        receive[n] = ch->queue[ch->head];
        ch->head = (ch->head + 1) % QUEUE_LEN;
        ch->count--;
    }
    return n;
}

unsigned int VCI_ReadErrInfo(unsigned int type, unsigned int ind, unsigned int can, VCI_ERR_INFO *err)
{
    (void)type; (void)ind; (void)can;
    memset(err, 0, sizeof *err);
    err->ErrCode = last_error;
    last_error = 0;
    return 1;
}
