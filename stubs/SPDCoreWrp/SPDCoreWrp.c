/*
 * Stand-in for SPDCoreWrp.dll, the maker's native filter and string-encryption library that
 * src/Model/SPDCore.cs imports (SPDFilter, SPDEncryptString, SPDDecryptString).
 *
 * SPDFilter runs the filters of the list in their order over a text: FLATE (zlib) encode and
 * decode, Base64 encode and decode (the filter numbers of SPDCore.FilterParam). SPDEncryptString
 * puts saltLength random characters in front of the AES-128-CTR ciphertext (in Base64) of the text;
 * the salt also starts the counter block, so the same text encrypts differently with each salt.
 * SPDDecryptString reverses it with the same salt length. The key is this stand-in's own.
 *
 * Output protocol of all three: with dst NULL or *dstSize 0 only the needed size is written to
 * *dstSize (TRUE); with *dstSize smaller than needed, *dstSize gets the size and the call fails;
 * otherwise the result and a terminating NUL are written and *dstSize is its length.
 * The inputs are NUL-terminated narrow strings; their own length is used (the size arguments
 * count characters, which a non-ASCII string's bytes may exceed).
 *
 * Build: gcc -shared -fPIC -O2 -o libSPDCoreWrp.so SPDCoreWrp.c -lz
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <zlib.h>

#ifdef _WIN32
#define SPD_EXPORT __declspec(dllexport)
#define SPD_CALL __stdcall
#else
#define SPD_EXPORT __attribute__((visibility("default")))
#define SPD_CALL
#endif

typedef int BOOL;
#define TRUE 1
#define FALSE 0

/* SPDCore.FilterParam */
#define DECODE_FLATE 4
#define DECODE_BASE64 11
#define ENCODE_FLATE 16
#define ENCODE_BASE64 23

typedef struct {
    unsigned char *data;
    size_t len;
} buffer;

static void buffer_set(buffer *b, unsigned char *data, size_t len)
{
    free(b->data);
    b->data = data;
    b->len = len;
}

/* ---- output ---------------------------------------------------------------------------- */

static BOOL deliver(const buffer *out, char *dst, int *dstSize)
{
    int need = (int)out->len;
    if (dst == NULL || *dstSize == 0) {
        *dstSize = need;
        return TRUE;
    }
    if (*dstSize < need) {
        *dstSize = need;
        return FALSE;
    }
    if (need > 0) {
        memcpy(dst, out->data, (size_t)need);
    }
    dst[need] = '\0';
    *dstSize = need;
    return TRUE;
}

/* ---- Base64 ---------------------------------------------------------------------------- */

static const char B64[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

static BOOL base64_encode(buffer *b)
{
    size_t outLen = 4 * ((b->len + 2) / 3), i, o = 0;
    unsigned char *out = malloc(outLen + 1);
    if (out == NULL) {
        return FALSE;
    }
    for (i = 0; i < b->len; i += 3) {
        uint32_t v = (uint32_t)b->data[i] << 16;
        if (i + 1 < b->len) v |= (uint32_t)b->data[i + 1] << 8;
        if (i + 2 < b->len) v |= b->data[i + 2];
        out[o++] = B64[(v >> 18) & 63];
        out[o++] = B64[(v >> 12) & 63];
        out[o++] = (i + 1 < b->len) ? B64[(v >> 6) & 63] : '=';
        out[o++] = (i + 2 < b->len) ? B64[v & 63] : '=';
    }
    buffer_set(b, out, outLen);
    return TRUE;
}

static BOOL base64_decode(buffer *b)
{
    unsigned char *out = malloc(b->len / 4 * 3 + 3);
    size_t i, o = 0;
    uint32_t v = 0;
    int bits = 0, padding = 0;
    if (out == NULL) {
        return FALSE;
    }
    for (i = 0; i < b->len; i++) {
        unsigned char c = b->data[i];
        const char *p;
        if (c == '\r' || c == '\n' || c == ' ' || c == '\t') {
            continue;
        }
        if (c == '=') {
            padding++;
            continue;
        }
        p = (c != 0) ? strchr(B64, c) : NULL;
        if (p == NULL || padding > 0) {
            free(out);
            return FALSE;
        }
        v = (v << 6) | (uint32_t)(p - B64);
        bits += 6;
        if (bits >= 8) {
            bits -= 8;
            out[o++] = (unsigned char)(v >> bits);
        }
    }
    if (padding > 2 || bits >= 6) {
        free(out);
        return FALSE;
    }
    buffer_set(b, out, o);
    return TRUE;
}

/* ---- FLATE (zlib) ---------------------------------------------------------------------- */

static BOOL flate_encode(buffer *b)
{
    uLongf outLen = compressBound((uLong)b->len);
    unsigned char *out = malloc(outLen);
    if (out == NULL || compress2(out, &outLen, b->data, (uLong)b->len, Z_DEFAULT_COMPRESSION) != Z_OK) {
        free(out);
        return FALSE;
    }
    buffer_set(b, out, outLen);
    return TRUE;
}

static BOOL flate_decode(buffer *b)
{
    z_stream zs;
    size_t cap = b->len * 4 + 64;
    unsigned char *out = malloc(cap);
    int rc;
    if (out == NULL) {
        return FALSE;
    }
    memset(&zs, 0, sizeof(zs));
    if (inflateInit(&zs) != Z_OK) {
        free(out);
        return FALSE;
    }
    zs.next_in = b->data;
    zs.avail_in = (uInt)b->len;
    do {
        if (zs.total_out == cap) {
            unsigned char *bigger = realloc(out, cap * 2);
            if (bigger == NULL) {
                break;
            }
            out = bigger;
            cap *= 2;
        }
        zs.next_out = out + zs.total_out;
        zs.avail_out = (uInt)(cap - zs.total_out);
        rc = inflate(&zs, Z_NO_FLUSH);
    } while (rc == Z_OK);
    inflateEnd(&zs);
    if (rc != Z_STREAM_END) {
        free(out);
        return FALSE;
    }
    buffer_set(b, out, zs.total_out);
    return TRUE;
}

/* ---- AES-128 (forward cipher, for CTR mode) -------------------------------------------- */

static uint8_t sbox[256];

#define ROTL8(x, s) ((uint8_t)(((x) << (s)) | ((x) >> (8 - (s)))))

static void aes_init_sbox(void)
{
    uint8_t p = 1, q = 1;
    if (sbox[0] == 0x63) {
        return;
    }
    do {
        p = (uint8_t)(p ^ (p << 1) ^ ((p & 0x80) ? 0x1B : 0));
        q ^= (uint8_t)(q << 1);
        q ^= (uint8_t)(q << 2);
        q ^= (uint8_t)(q << 4);
        q ^= (q & 0x80) ? 0x09 : 0;
        sbox[p] = (uint8_t)(q ^ ROTL8(q, 1) ^ ROTL8(q, 2) ^ ROTL8(q, 3) ^ ROTL8(q, 4) ^ 0x63);
    } while (p != 1);
    sbox[0] = 0x63;
}

static uint8_t xtime(uint8_t x)
{
    return (uint8_t)((x << 1) ^ ((x & 0x80) ? 0x1B : 0));
}

static void aes128_expand(const uint8_t key[16], uint8_t rk[176])
{
    static const uint8_t rcon[10] = { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40, 0x80, 0x1B, 0x36 };
    int i, j, r = 0;
    aes_init_sbox();
    memcpy(rk, key, 16);
    for (i = 16; i < 176; i += 4) {
        uint8_t t[4] = { rk[i - 4], rk[i - 3], rk[i - 2], rk[i - 1] };
        if (i % 16 == 0) {
            uint8_t u = t[0];
            t[0] = (uint8_t)(sbox[t[1]] ^ rcon[r++]);
            t[1] = sbox[t[2]];
            t[2] = sbox[t[3]];
            t[3] = sbox[u];
        }
        for (j = 0; j < 4; j++) {
            rk[i + j] = (uint8_t)(rk[i - 16 + j] ^ t[j]);
        }
    }
}

static void aes128_encrypt_block(const uint8_t rk[176], const uint8_t in[16], uint8_t out[16])
{
    uint8_t s[16], t[16];
    int i, c, r, round;
    for (i = 0; i < 16; i++) {
        s[i] = (uint8_t)(in[i] ^ rk[i]);
    }
    for (round = 1; round <= 10; round++) {
        for (c = 0; c < 4; c++) {           /* SubBytes and ShiftRows */
            for (r = 0; r < 4; r++) {
                t[c * 4 + r] = sbox[s[((c + r) % 4) * 4 + r]];
            }
        }
        if (round < 10) {                   /* MixColumns */
            for (c = 0; c < 4; c++) {
                uint8_t a0 = t[c * 4], a1 = t[c * 4 + 1], a2 = t[c * 4 + 2], a3 = t[c * 4 + 3];
                uint8_t all = (uint8_t)(a0 ^ a1 ^ a2 ^ a3);
                s[c * 4] = (uint8_t)(a0 ^ all ^ xtime((uint8_t)(a0 ^ a1)));
                s[c * 4 + 1] = (uint8_t)(a1 ^ all ^ xtime((uint8_t)(a1 ^ a2)));
                s[c * 4 + 2] = (uint8_t)(a2 ^ all ^ xtime((uint8_t)(a2 ^ a3)));
                s[c * 4 + 3] = (uint8_t)(a3 ^ all ^ xtime((uint8_t)(a3 ^ a0)));
            }
        } else {
            memcpy(s, t, 16);
        }
        for (i = 0; i < 16; i++) {
            s[i] ^= rk[round * 16 + i];
        }
    }
    memcpy(out, s, 16);
}

static const uint8_t STAND_IN_KEY[16] = {
    0x53, 0x79, 0x76, 0x61, 0x56, 0x65, 0x6C, 0x2D, 0x53, 0x50, 0x44, 0x43, 0x6F, 0x72, 0x65, 0x21
};

/* CTR: counter block = the first 12 salt bytes (zero-padded) and the block number, big-endian. */
static void aes_ctr(buffer *b, const char *salt, int saltLength)
{
    uint8_t rk[176], block[16], stream[16];
    size_t i;
    aes128_expand(STAND_IN_KEY, rk);
    memset(block, 0, sizeof(block));
    memcpy(block, salt, (size_t)(saltLength < 12 ? saltLength : 12));
    for (i = 0; i < b->len; i++) {
        if (i % 16 == 0) {
            uint32_t n = (uint32_t)(i / 16);
            block[12] = (uint8_t)(n >> 24);
            block[13] = (uint8_t)(n >> 16);
            block[14] = (uint8_t)(n >> 8);
            block[15] = (uint8_t)n;
            aes128_encrypt_block(rk, block, stream);
        }
        b->data[i] ^= stream[i % 16];
    }
}

/* ---- exports --------------------------------------------------------------------------- */

static BOOL load(buffer *b, const char *src, size_t len)
{
    b->data = malloc(len + 1);
    b->len = len;
    if (b->data == NULL) {
        return FALSE;
    }
    memcpy(b->data, src, len);
    return TRUE;
}

SPD_EXPORT BOOL SPD_CALL SPDFilter(const char *srcList, int srcSize, char *dstList, int *dstSize, const int *filters, int filterCount)
{
    buffer b = { NULL, 0 };
    BOOL ok;
    int i;
    if (srcList == NULL || srcSize < 0 || dstSize == NULL || filters == NULL || filterCount <= 0 ||
        !load(&b, srcList, strlen(srcList))) {
        return FALSE;
    }
    ok = TRUE;
    for (i = 0; i < filterCount && ok; i++) {
        switch (filters[i]) {
        case ENCODE_FLATE: ok = flate_encode(&b); break;
        case DECODE_FLATE: ok = flate_decode(&b); break;
        case ENCODE_BASE64: ok = base64_encode(&b); break;
        case DECODE_BASE64: ok = base64_decode(&b); break;
        default: ok = FALSE; break;
        }
    }
    ok = ok && deliver(&b, dstList, dstSize);
    free(b.data);
    return ok;
}

SPD_EXPORT BOOL SPD_CALL SPDEncryptString(const char *inputStr, int inputSize, char *outputStr, int *outputSize, int saltLength)
{
    static int seeded = 0;
    static const char SALT_CHARS[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
    buffer b = { NULL, 0 }, out = { NULL, 0 };
    char *salt;
    BOOL ok;
    int i;
    if (inputStr == NULL || inputSize < 0 || outputSize == NULL || saltLength < 0 ||
        !load(&b, inputStr, strlen(inputStr))) {
        return FALSE;
    }
    if (!seeded) {
        srand((unsigned)time(NULL) ^ (unsigned)clock());
        seeded = 1;
    }
    salt = malloc((size_t)saltLength + 1);
    ok = (salt != NULL);
    for (i = 0; ok && i < saltLength; i++) {
        salt[i] = SALT_CHARS[rand() % (int)(sizeof(SALT_CHARS) - 1)];
    }
    if (ok) {
        aes_ctr(&b, salt, saltLength);
        ok = base64_encode(&b);
    }
    if (ok) {
        out.len = (size_t)saltLength + b.len;
        out.data = malloc(out.len + 1);
        ok = (out.data != NULL);
    }
    if (ok) {
        memcpy(out.data, salt, (size_t)saltLength);
        memcpy(out.data + saltLength, b.data, b.len);
        ok = deliver(&out, outputStr, outputSize);
    }
    free(salt);
    free(b.data);
    free(out.data);
    return ok;
}

SPD_EXPORT BOOL SPD_CALL SPDDecryptString(const char *inputStr, int inputSize, char *outputStr, int *outputSize, int saltLength)
{
    buffer b = { NULL, 0 };
    size_t len;
    BOOL ok;
    if (inputStr == NULL || inputSize < 0 || outputSize == NULL || saltLength < 0) {
        return FALSE;
    }
    len = strlen(inputStr);
    if (len < (size_t)saltLength || !load(&b, inputStr + saltLength, len - (size_t)saltLength)) {
        return FALSE;
    }
    ok = base64_decode(&b);
    if (ok) {
        aes_ctr(&b, inputStr, saltLength);
        ok = deliver(&b, outputStr, outputSize);
    }
    free(b.data);
    return ok;
}
