/*
 * Stand-in for the Microsoft Text Driver (*.txt; *.csv), the Windows ODBC
 * driver that cannot be had on this Debian/Mono machine. It is written from
 * this project's calls only: BaseCsvReader.ValidateFile (Belveren.WTO)
 * and CSVReader.ValidateFile (Belveren.WTO) open
 *     Driver={Microsoft Text Driver (*.txt; *.csv)};Dbq=<folder>
 * through Mono's System.Data.Odbc and unixODBC, run
 *     select * from [<file>]
 * with OdbcDataAdapter.Fill, and fail the import if that throws.
 *
 * What it does: the folder comes from Dbq (or DefaultDir); the one statement
 * it knows is "select * from <file>", the file name in [brackets] (]] for ]),
 * in "double quotes" ("" for ") or bare. The file is read as CSV: the first
 * line gives the column names, the other lines the rows; fields are split on
 * commas and may be quoted with double quotes ("" for a quote). Every column
 * is SQL_VARCHAR, returned as SQL_C_CHAR or SQL_C_WCHAR; an empty field is
 * NULL, as with the Windows driver. A missing folder or file is an error whose
 * diagnostic names it. Nothing else of ODBC is here: unixODBC maps Mono's
 * wide (W) calls onto these ANSI entry points.
 */
#include <sql.h>
#include <sqlext.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <dirent.h>
#include <sys/stat.h>

#define PREFIX "[ODBC Text Driver stand-in]"

/* Every handle starts with its last diagnostic, so any handle can be read as a Diag. */
typedef struct { int set; char state[6]; char msg[1200]; } Diag;

typedef struct { Diag d; } Env;

typedef struct { Diag d; char dir[4096]; } Dbc;

typedef struct {
    Diag d;
    Dbc *dbc;
    char table[1024];
    int ncols, nrows;
    char **names;       /* ncols column names */
    char **cells;       /* nrows * ncols fields, NULL for an empty field */
    SQLULEN *width;     /* per column: longest value in bytes, at least 255 */
    long row;           /* current row after SQLFetch, -1 before the first */
    size_t *off;        /* per column: bytes (or UTF-16 units) already given by SQLGetData */
} Stmt;

static SQLRETURN fail(void *h, const char *state, const char *fmt, ...)
{
    Diag *d = h;
    va_list ap;
    int n;
    d->set = 1;
    snprintf(d->state, sizeof d->state, "%s", state);
    n = snprintf(d->msg, sizeof d->msg, "%s ", PREFIX);
    va_start(ap, fmt);
    vsnprintf(d->msg + n, sizeof d->msg - n, fmt, ap);
    va_end(ap);
    return SQL_ERROR;
}

static void clear(void *h) { if (h) ((Diag *)h)->set = 0; }

/* Copies a string into an ODBC output buffer; SQL_SUCCESS_WITH_INFO if cut, noted
   as 01004 on handle h unless h is NULL. */
static SQLRETURN put_str(void *h, const char *s, SQLPOINTER buf, SQLLEN buflen, void *outlen, int outlen_small)
{
    size_t n = strlen(s);
    if (outlen) {
        if (outlen_small) *(SQLSMALLINT *)outlen = (SQLSMALLINT)n;
        else *(SQLINTEGER *)outlen = (SQLINTEGER)n;
    }
    if (buf && buflen > 0) {
        size_t c = n < (size_t)buflen ? n : (size_t)buflen - 1;
        memcpy(buf, s, c);
        ((char *)buf)[c] = 0;
    }
    if (buf && (SQLLEN)n >= buflen) {
        if (h) fail(h, "01004", "String data, right truncated");
        return SQL_SUCCESS_WITH_INFO;
    }
    return SQL_SUCCESS;
}

/* ---- handles ---- */

SQLRETURN SQL_API SQLAllocHandle(SQLSMALLINT type, SQLHANDLE in, SQLHANDLE *out)
{
    size_t size;
    if (!out) return SQL_ERROR;
    switch (type) {
    case SQL_HANDLE_ENV: size = sizeof(Env); break;
    case SQL_HANDLE_DBC: size = sizeof(Dbc); break;
    case SQL_HANDLE_STMT: size = sizeof(Stmt); break;
    default:
        *out = SQL_NULL_HANDLE;
        return in ? fail(in, "HY092", "Handle type %d is not supported", type) : SQL_ERROR;
    }
    *out = calloc(1, size);
    if (!*out) return in ? fail(in, "HY001", "Out of memory") : SQL_ERROR;
    if (type == SQL_HANDLE_STMT) {
        ((Stmt *)*out)->dbc = in;
        ((Stmt *)*out)->row = -1;
    }
    return SQL_SUCCESS;
}

static void close_cursor(Stmt *s)
{
    int i;
    for (i = 0; i < s->ncols; i++) free(s->names[i]);
    for (i = 0; i < s->ncols * s->nrows; i++) free(s->cells[i]);
    free(s->names); free(s->cells); free(s->width); free(s->off);
    s->names = s->cells = NULL;
    s->width = NULL; s->off = NULL;
    s->ncols = s->nrows = 0;
    s->row = -1;
}

SQLRETURN SQL_API SQLFreeHandle(SQLSMALLINT type, SQLHANDLE h)
{
    if (!h) return SQL_INVALID_HANDLE;
    if (type == SQL_HANDLE_STMT) close_cursor(h);
    free(h);
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFreeStmt(SQLHSTMT h, SQLUSMALLINT option)
{
    if (!h) return SQL_INVALID_HANDLE;
    clear(h);
    if (option == SQL_DROP) return SQLFreeHandle(SQL_HANDLE_STMT, h);
    if (option == SQL_CLOSE) close_cursor(h);
    return SQL_SUCCESS; /* SQL_UNBIND, SQL_RESET_PARAMS: nothing is ever bound */
}

/* ---- attributes and information ---- */

SQLRETURN SQL_API SQLSetEnvAttr(SQLHENV h, SQLINTEGER attr, SQLPOINTER value, SQLINTEGER len)
{
    (void)attr; (void)value; (void)len;
    clear(h);
    return SQL_SUCCESS; /* ODBC version and the like: all accepted */
}

SQLRETURN SQL_API SQLSetConnectAttr(SQLHDBC h, SQLINTEGER attr, SQLPOINTER value, SQLINTEGER len)
{
    (void)attr; (void)value; (void)len;
    clear(h);
    return SQL_SUCCESS; /* timeouts, autocommit: nothing to do for a read-only folder */
}

SQLRETURN SQL_API SQLGetInfo(SQLHDBC h, SQLUSMALLINT type, SQLPOINTER value, SQLSMALLINT buflen, SQLSMALLINT *outlen)
{
    const char *s;
    clear(h);
    switch (type) {
    case SQL_DRIVER_ODBC_VER: s = "03.00"; break; /* asked by unixODBC */
    case SQL_DRIVER_NAME: s = "libodbctextstandin.so"; break; /* asked by Mono for error messages */
    case SQL_DRIVER_VER: case SQL_DBMS_VER: s = "01.00.0000"; break;
    case SQL_DBMS_NAME: s = "TEXT"; break;
    default: return fail(h, "HY096", "Information type %d is not supported", type);
    }
    return put_str(h, s, value, buflen, outlen, 1);
}

/* ---- connecting ---- */

/* Finds KEY in a "k1=v1;k2={v2};..." connection string (keys in any case). */
static int conn_value(const char *cs, SQLSMALLINT len, const char *key, char *out, size_t outsize)
{
    const char *p = cs, *end = cs + (len == SQL_NTS ? strlen(cs) : (size_t)len);
    while (p < end) {
        const char *k, *ke, *v, *ve;
        while (p < end && (*p == ';' || isspace((unsigned char)*p))) p++;
        k = p;
        while (p < end && *p != '=' && *p != ';') p++;
        ke = p;
        while (ke > k && isspace((unsigned char)ke[-1])) ke--;
        if (p >= end || *p != '=') continue;
        p++;
        while (p < end && isspace((unsigned char)*p)) p++;
        if (p < end && *p == '{') {
            v = ++p;
            while (p < end && *p != '}') p++;
            ve = p;
            while (p < end && *p != ';') p++;
        } else {
            v = p;
            while (p < end && *p != ';') p++;
            ve = p;
            while (ve > v && isspace((unsigned char)ve[-1])) ve--;
        }
        if ((size_t)(ke - k) == strlen(key) && strncasecmp(k, key, ke - k) == 0) {
            size_t n = (size_t)(ve - v) < outsize - 1 ? (size_t)(ve - v) : outsize - 1;
            memcpy(out, v, n);
            out[n] = 0;
            return 1;
        }
    }
    return 0;
}

static int is_dir(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

SQLRETURN SQL_API SQLDriverConnect(SQLHDBC h, SQLHWND hwnd, SQLCHAR *in, SQLSMALLINT inlen,
                                   SQLCHAR *out, SQLSMALLINT outmax, SQLSMALLINT *outlen, SQLUSMALLINT completion)
{
    Dbc *c = h;
    char given[4096], dir[4096];
    (void)hwnd; (void)completion;
    if (!c) return SQL_INVALID_HANDLE;
    clear(c);
    if (!in) return fail(c, "HY009", "No connection string");
    if (!conn_value((char *)in, inlen, "DBQ", given, sizeof given) &&
        !conn_value((char *)in, inlen, "DEFAULTDIR", given, sizeof given))
        return fail(c, "08001", "The connection string names no folder (Dbq=...)");
    strcpy(dir, given);
    if (!is_dir(dir)) {
        /* The callers build Windows paths ("...\\DataImport"): try them with '/' too. */
        char *p;
        for (p = dir; *p; p++) if (*p == '\\') *p = '/';
    }
    if (!*dir || !is_dir(dir))
        return fail(c, "08001", "'%s' is not a valid path: the folder does not exist", given);
    snprintf(c->dir, sizeof c->dir, "%s", dir);
    if (out && outmax > 0) {
        size_t n = inlen == SQL_NTS ? strlen((char *)in) : (size_t)inlen;
        if (n > (size_t)outmax - 1) n = (size_t)outmax - 1;
        memcpy(out, in, n);
        out[n] = 0;
        if (outlen) *outlen = (SQLSMALLINT)n;
    } else if (outlen) {
        *outlen = (SQLSMALLINT)(inlen == SQL_NTS ? strlen((char *)in) : (size_t)inlen);
    }
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLDisconnect(SQLHDBC h)
{
    if (!h) return SQL_INVALID_HANDLE;
    clear(h);
    ((Dbc *)h)->dir[0] = 0;
    return SQL_SUCCESS;
}

/* ---- the statement: select * from [file] ---- */

static int word(const char **p, const char *w)
{
    size_t n = strlen(w);
    while (isspace((unsigned char)**p)) (*p)++;
    if (strncasecmp(*p, w, n) != 0 || (*p)[n] == '_' || isalnum((unsigned char)(*p)[n])) return 0;
    *p += n;
    return 1;
}

/* Reads the table name after FROM into out; 0 if the statement is not "select * from name". */
static int parse_select(const char *sql, char *out, size_t outsize)
{
    const char *p = sql;
    size_t n = 0;
    if (!word(&p, "select")) return 0;
    while (isspace((unsigned char)*p)) p++;
    if (*p++ != '*') return 0;
    if (!word(&p, "from")) return 0;
    while (isspace((unsigned char)*p)) p++;
    if (*p == '[' || *p == '"') {
        char close = *p == '[' ? ']' : '"';
        for (p++;; p++) {
            if (!*p) return 0;
            if (*p == close) {
                if (p[1] != close) break;
                p++; /* ]] or "" stands for one */
            }
            if (n + 1 < outsize) out[n++] = *p;
        }
        p++;
    } else {
        while (*p && !isspace((unsigned char)*p) && *p != ';')
            if (n + 1 < outsize) out[n++] = *p++;
            else p++;
    }
    out[n] = 0;
    while (isspace((unsigned char)*p) || *p == ';') p++;
    return n > 0 && *p == 0;
}

static char *read_file(const char *path, size_t *size)
{
    FILE *f = fopen(path, "rb");
    char *buf = NULL;
    size_t cap = 0, n = 0, r;
    if (!f) return NULL;
    do {
        if (n + 65536 + 1 > cap) {
            char *b = realloc(buf, cap = (n + 65536 + 1) * 2);
            if (!b) { free(buf); fclose(f); return NULL; }
            buf = b;
        }
        r = fread(buf + n, 1, cap - n - 1, f);
        n += r;
    } while (r > 0);
    fclose(f);
    buf[n] = 0;
    *size = n;
    return buf;
}

/* Splits one CSV record at *p, unquoting its fields in place; returns copies of
   the fields (NULL for an empty one). */
static char **csv_record(char **p, const char *end, int *count)
{
    char **fields = NULL, **g;
    int n = 0;
    for (;;) {
        char *q = *p, *start = q, *w = q;
        if (q < end && *q == '"') {
            for (q++; q < end; q++) {
                if (*q == '"') {
                    if (q + 1 < end && q[1] == '"') q++; /* "" is one quote */
                    else { q++; break; }
                }
                *w++ = *q;
            }
        }
        while (q < end && *q != ',' && *q != '\n') {
            if (!(*q == '\r' && (q + 1 == end || q[1] == '\n'))) *w++ = *q;
            q++;
        }
        g = realloc(fields, (n + 1) * sizeof *fields);
        if (!g) break;
        fields = g;
        fields[n++] = w > start ? strndup(start, w - start) : NULL;
        *p = q;
        if (q < end && *q == ',') { (*p)++; continue; }
        if (q < end) (*p)++; /* the newline */
        break;
    }
    *count = n;
    return fields;
}

static int blank_record(char **fields, int n)
{
    return n == 1 && fields[0] == NULL;
}

/* Finds the file in the folder: exactly, or else in any case as Windows would. */
static int find_file(const char *dir, const char *name, char *path, size_t size)
{
    DIR *d;
    struct dirent *e;
    struct stat st;
    snprintf(path, size, "%s/%s", dir, name);
    if (stat(path, &st) == 0 && S_ISREG(st.st_mode)) return 1;
    if (strchr(name, '/') || !(d = opendir(dir))) return 0;
    while ((e = readdir(d)) != NULL) {
        if (strcasecmp(e->d_name, name) == 0) {
            snprintf(path, size, "%s/%s", dir, e->d_name);
            if (stat(path, &st) == 0 && S_ISREG(st.st_mode)) { closedir(d); return 1; }
        }
    }
    closedir(d);
    return 0;
}

static SQLRETURN load_csv(Stmt *s, const char *path)
{
    size_t size, len;
    char *text = read_file(path, &size);
    char *p, **fields;
    const char *end;
    int n, i, cap = 0;
    if (!text) return fail(s, "42S02", "Could not read the file '%s' in the folder '%s'", s->table, s->dbc->dir);
    p = text;
    end = text + size;
    if (size >= 3 && memcmp(p, "\xEF\xBB\xBF", 3) == 0) p += 3; /* UTF-8 byte order mark */
    for (;;) { /* the header is the first line that is not blank */
        fields = csv_record(&p, end, &n);
        if (!blank_record(fields, n) || p >= end) break;
        free(fields);
    }
    if (n <= 0 || blank_record(fields, n)) {
        free(fields);
        free(text);
        return fail(s, "HY000", "The file '%s' has no header line with column names", s->table);
    }
    s->ncols = n;
    s->names = fields;
    for (i = 0; i < n; i++) {
        if (!s->names[i]) { /* an unnamed column is F1, F2, ... */
            s->names[i] = malloc(16);
            if (s->names[i]) snprintf(s->names[i], 16, "F%d", i + 1);
        }
    }
    s->width = calloc((size_t)n, sizeof *s->width);
    s->off = calloc((size_t)n, sizeof *s->off);
    if (!s->width || !s->off) { free(text); return fail(s, "HY001", "Out of memory"); }
    for (i = 0; i < n; i++) s->width[i] = 255;
    while (p < end) {
        int m;
        char **row = csv_record(&p, end, &m), **cells;
        if (blank_record(row, m)) { free(row[0]); free(row); continue; }
        if (s->nrows == cap) {
            cells = realloc(s->cells, (size_t)(cap = cap ? cap * 2 : 64) * n * sizeof *cells);
            if (!cells) {
                for (i = 0; i < m; i++) free(row[i]);
                free(row);
                free(text);
                return fail(s, "HY001", "Out of memory");
            }
            s->cells = cells;
        }
        cells = s->cells;
        for (i = 0; i < n; i++) {
            char *v = i < m ? row[i] : NULL;
            cells[s->nrows * n + i] = v;
            if (v && (len = strlen(v)) > s->width[i]) s->width[i] = len;
        }
        for (; i < m; i++) free(row[i]); /* fields beyond the header's columns */
        free(row);
        s->nrows++;
    }
    free(text);
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLExecDirect(SQLHSTMT h, SQLCHAR *text, SQLINTEGER len)
{
    Stmt *s = h;
    char sql[4096], path[8192];
    size_t n;
    if (!s) return SQL_INVALID_HANDLE;
    clear(s);
    close_cursor(s);
    if (!text) return fail(s, "HY009", "No statement text");
    n = len == SQL_NTS ? strlen((char *)text) : (size_t)len;
    if (n >= sizeof sql) return fail(s, "42000", "The statement is too long");
    memcpy(sql, text, n);
    sql[n] = 0;
    if (!parse_select(sql, s->table, sizeof s->table))
        return fail(s, "42000", "Syntax error: only \"select * from [file]\" is understood, not: %s", sql);
    if (!s->dbc || !s->dbc->dir[0]) return fail(s, "08003", "Not connected");
    if (!find_file(s->dbc->dir, s->table, path, sizeof path))
        return fail(s, "42S02", "Could not find the file '%s' in the folder '%s'", s->table, s->dbc->dir);
    return load_csv(s, path);
}

/* ---- the result ---- */

SQLRETURN SQL_API SQLNumResultCols(SQLHSTMT h, SQLSMALLINT *count)
{
    if (!h) return SQL_INVALID_HANDLE;
    clear(h);
    if (count) *count = (SQLSMALLINT)((Stmt *)h)->ncols;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLRowCount(SQLHSTMT h, SQLLEN *count)
{
    if (!h) return SQL_INVALID_HANDLE;
    clear(h);
    if (count) *count = -1; /* as for any SELECT */
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLMoreResults(SQLHSTMT h)
{
    if (!h) return SQL_INVALID_HANDLE;
    clear(h);
    return SQL_NO_DATA;
}

SQLRETURN SQL_API SQLColAttribute(SQLHSTMT h, SQLUSMALLINT col, SQLUSMALLINT field, SQLPOINTER str,
                                  SQLSMALLINT buflen, SQLSMALLINT *strlen_, SQLLEN *num)
{
    Stmt *s = h;
    SQLLEN v = 0;
    if (!s) return SQL_INVALID_HANDLE;
    clear(s);
    if (field == SQL_DESC_COUNT) { if (num) *num = s->ncols; return SQL_SUCCESS; }
    if (col < 1 || col > s->ncols) return fail(s, "07009", "Invalid column number %d", col);
    switch (field) {
    case SQL_DESC_NAME: case SQL_DESC_LABEL: case SQL_DESC_BASE_COLUMN_NAME:
        return put_str(s, s->names[col - 1], str, buflen, strlen_, 1);
    case SQL_DESC_TABLE_NAME: case SQL_DESC_BASE_TABLE_NAME:
        return put_str(s, s->table, str, buflen, strlen_, 1);
    case SQL_DESC_TYPE: case SQL_DESC_CONCISE_TYPE: v = SQL_VARCHAR; break;
    case SQL_DESC_LENGTH: case SQL_DESC_OCTET_LENGTH: case SQL_DESC_DISPLAY_SIZE:
    case SQL_DESC_PRECISION: case SQL_COLUMN_LENGTH: case SQL_COLUMN_PRECISION:
        v = (SQLLEN)s->width[col - 1]; break;
    case SQL_DESC_NULLABLE: v = SQL_NULLABLE; break;
    default: /* any other field: an empty string or 0 */
        put_str(NULL, "", str, buflen, strlen_, 1);
        break;
    }
    if (num) *num = v;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFetch(SQLHSTMT h)
{
    Stmt *s = h;
    if (!s) return SQL_INVALID_HANDLE;
    clear(s);
    if (!s->names) return fail(s, "24000", "No result set is open");
    if (s->row + 1 >= s->nrows) { s->row = s->nrows; return SQL_NO_DATA; }
    s->row++;
    memset(s->off, 0, s->ncols * sizeof *s->off);
    return SQL_SUCCESS;
}

/* Decodes UTF-8 into UTF-16 (a byte that is not UTF-8 is taken as Latin-1); returns the units. */
static size_t utf16(const unsigned char *p, SQLWCHAR *out)
{
    size_t n = 0;
    while (*p) {
        unsigned long c = *p;
        int more = c >= 0xF0 && c < 0xF5 ? 3 : c >= 0xE0 && c < 0xF0 ? 2 : c >= 0xC2 && c < 0xE0 ? 1 : 0, i;
        for (i = 1; i <= more; i++) if ((p[i] & 0xC0) != 0x80) more = 0;
        if (more) {
            c &= 0x3F >> more;
            for (i = 1; i <= more; i++) c = (c << 6) | (p[i] & 0x3F);
        }
        p += more + 1;
        if (c >= 0x10000) {
            if (out) { out[n] = (SQLWCHAR)(0xD800 + ((c - 0x10000) >> 10)); out[n + 1] = (SQLWCHAR)(0xDC00 + (c & 0x3FF)); }
            n += 2;
        } else {
            if (out) out[n] = (SQLWCHAR)c;
            n++;
        }
    }
    return n;
}

SQLRETURN SQL_API SQLGetData(SQLHSTMT h, SQLUSMALLINT col, SQLSMALLINT ctype, SQLPOINTER buf,
                             SQLLEN buflen, SQLLEN *ind)
{
    Stmt *s = h;
    const char *v;
    size_t *off, total, left, room, unit, give;
    SQLWCHAR *w = NULL;
    if (!s) return SQL_INVALID_HANDLE;
    clear(s);
    if (!s->names || s->row < 0 || s->row >= s->nrows) return fail(s, "24000", "No row has been fetched");
    if (col < 1 || col > s->ncols) return fail(s, "07009", "Invalid column number %d", col);
    v = s->cells[s->row * s->ncols + col - 1];
    off = &s->off[col - 1];
    if (!v) {
        if (*off) return SQL_NO_DATA;
        *off = 1;
        if (!ind) return fail(s, "22002", "Indicator variable required but not supplied");
        *ind = SQL_NULL_DATA;
        return SQL_SUCCESS;
    }
    switch (ctype) {
    case SQL_C_CHAR: case SQL_C_DEFAULT: case SQL_C_BINARY:
        unit = 1;
        total = strlen(v);
        break;
    case SQL_C_WCHAR:
        unit = sizeof(SQLWCHAR);
        total = utf16((const unsigned char *)v, NULL);
        w = malloc((total + 1) * sizeof *w);
        if (!w) return fail(s, "HY001", "Out of memory");
        utf16((const unsigned char *)v, w);
        break;
    default:
        return fail(s, "07006", "Column %d is text: it cannot be read as C type %d", col, ctype);
    }
    if (*off && *off >= total) { free(w); return SQL_NO_DATA; } /* all of it was given */
    left = total - *off;
    if (ind) *ind = (SQLLEN)(left * unit);
    /* room for the data, less the terminating null for character types */
    room = buflen > 0 ? (size_t)buflen / unit : 0;
    if (ctype != SQL_C_BINARY && room > 0) room--;
    give = left < room ? left : room;
    if (buf && buflen > 0) {
        if (w) memcpy(buf, w + *off, give * unit);
        else memcpy(buf, v + *off, give);
        if (ctype != SQL_C_BINARY) {
            if (w) ((SQLWCHAR *)buf)[give] = 0;
            else ((char *)buf)[give] = 0;
        }
    }
    free(w);
    *off += give;
    if (give < left) {
        fail(s, "01004", "String data, right truncated");
        return SQL_SUCCESS_WITH_INFO;
    }
    return SQL_SUCCESS;
}

/* ---- diagnostics ---- */

SQLRETURN SQL_API SQLGetDiagRec(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLCHAR *state,
                                SQLINTEGER *native, SQLCHAR *msg, SQLSMALLINT buflen, SQLSMALLINT *msglen)
{
    Diag *d = h;
    (void)type;
    if (!d) return SQL_INVALID_HANDLE;
    if (rec < 1) return SQL_ERROR;
    if (rec > 1 || !d->set) return SQL_NO_DATA;
    if (state) memcpy(state, d->state, 6);
    if (native) *native = 0;
    if (msg && buflen > 0) {
        size_t n = strlen(d->msg);
        if (n > (size_t)buflen - 1) n = (size_t)buflen - 1;
        memcpy(msg, d->msg, n);
        msg[n] = 0;
    }
    if (msglen) *msglen = (SQLSMALLINT)strlen(d->msg);
    return msg && (SQLSMALLINT)strlen(d->msg) >= buflen ? SQL_SUCCESS_WITH_INFO : SQL_SUCCESS;
}

/* unixODBC reads a driver's diagnostics (with SQLGetDiagRec) only if it has this one too. */
SQLRETURN SQL_API SQLGetDiagField(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLSMALLINT field,
                                  SQLPOINTER value, SQLSMALLINT buflen, SQLSMALLINT *outlen)
{
    Diag *d = h;
    (void)type;
    if (!d) return SQL_INVALID_HANDLE;
    if (rec == 0 && field == SQL_DIAG_NUMBER) {
        if (value) *(SQLINTEGER *)value = d->set;
        return SQL_SUCCESS;
    }
    if (rec != 1 || !d->set) return SQL_NO_DATA;
    switch (field) {
    case SQL_DIAG_SQLSTATE: return put_str(NULL, d->state, value, buflen, outlen, 1);
    case SQL_DIAG_MESSAGE_TEXT: return put_str(NULL, d->msg, value, buflen, outlen, 1);
    case SQL_DIAG_NATIVE: if (value) *(SQLINTEGER *)value = 0; return SQL_SUCCESS;
    default: return SQL_NO_DATA;
    }
}
