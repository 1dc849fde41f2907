/* A stand-in for the Access ODBC driver ("Microsoft Access Driver (*.mdb)") that hands everything to Debian's SQLite ODBC driver.
 *
 * It defines only SQLDriverConnect, SQLPrepare and SQLExecDirect. Every other entry point
 * unixODBC finds in libsqlite3odbc, which this library is linked against (see scripts/userdb.sh).
 * - SQLDriverConnect: the Access connection string (DBQ=path;PWD=...;driverid=...) becomes
 *   "Database=path;NoCreat=1;Timeout=5000"; backslashes in the path become slashes, the rest is dropped.
 * - SQLPrepare, SQLExecDirect: Access's "DELETE * FROM" becomes "DELETE FROM".
 * Mono calls the W functions; unixODBC turns them into these, as the SQLite driver has no W ones.
 */
#include <ctype.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sql.h>
#include <sqlext.h>

#ifndef REAL_DRIVER
#define REAL_DRIVER "libsqlite3odbc.so"
#endif

static void *real(const char *name)
{
    static void *lib;
    if (!lib)
        lib = dlopen(REAL_DRIVER, RTLD_NOW);
    return lib ? dlsym(lib, name) : NULL;
}

/* A NUL-terminated copy of an ODBC string argument (len may be SQL_NTS). */
static char *copy(const SQLCHAR *s, long len)
{
    if (!s)
        return NULL;
    if (len < 0)
        len = (long)strlen((const char *)s);
    char *r = malloc(len + 1);
    if (r) {
        memcpy(r, s, len);
        r[len] = 0;
    }
    return r;
}

SQLRETURN SQL_API SQLDriverConnect(SQLHDBC dbc, SQLHWND wnd, SQLCHAR *in, SQLSMALLINT inlen,
                                   SQLCHAR *out, SQLSMALLINT outmax, SQLSMALLINT *outlen,
                                   SQLUSMALLINT completion)
{
    SQLRETURN (*f)(SQLHDBC, SQLHWND, SQLCHAR *, SQLSMALLINT, SQLCHAR *, SQLSMALLINT,
                   SQLSMALLINT *, SQLUSMALLINT) = real("SQLDriverConnect");
    if (!f)
        return SQL_ERROR;
    char *s = copy(in, inlen), *path = NULL;
    if (!s)
        return SQL_ERROR;
    /* Look for the DBQ attribute among "key=value;" pairs; keys may have blanks around them. */
    for (char *p = s, *next; p && *p; p = next) {
        next = strchr(p, ';');
        if (next)
            *next++ = 0;
        char *eq = strchr(p, '=');
        if (!eq)
            continue;
        *eq = 0;
        while (isspace((unsigned char)*p))
            p++;
        for (char *e = eq; e > p && isspace((unsigned char)e[-1]);)
            *--e = 0;
        if (strcasecmp(p, "DBQ") == 0) {
            path = eq + 1;
            break;
        }
    }
    SQLRETURN rc;
    if (path) {
        for (char *c = path; *c; c++)
            if (*c == '\\')
                *c = '/';
        size_t n = strlen(path) + 64;
        char *conn = malloc(n);
        if (!conn) {
            free(s);
            return SQL_ERROR;
        }
        snprintf(conn, n, "Database=%s;NoCreat=1;Timeout=5000", path);
        rc = f(dbc, wnd, (SQLCHAR *)conn, SQL_NTS, out, outmax, outlen, completion);
        free(conn);
    } else {
        rc = f(dbc, wnd, in, inlen, out, outmax, outlen, completion);
    }
    free(s);
    return rc;
}

/* If sql starts with DELETE * FROM (any case, any blanks), a copy without the star; else NULL. */
static char *fix_delete(const SQLCHAR *sql, SQLINTEGER len)
{
    char *s = copy(sql, len), *p = s;
    if (!s)
        return NULL;
    while (isspace((unsigned char)*p))
        p++;
    if (strncasecmp(p, "DELETE", 6) == 0 && isspace((unsigned char)p[6])) {
        p += 6;
        while (isspace((unsigned char)*p))
            p++;
        if (*p == '*' && isspace((unsigned char)p[1])) {
            *p = ' ';
            return s;
        }
    }
    free(s);
    return NULL;
}

/* Calls the real driver's SQLPrepare or SQLExecDirect (name) with the statement, fixed when
 * it is an Access DELETE * FROM. */
static SQLRETURN call_fixed(const char *name, SQLHSTMT stmt, SQLCHAR *sql, SQLINTEGER len)
{
    SQLRETURN (*f)(SQLHSTMT, SQLCHAR *, SQLINTEGER) = real(name);
    if (!f)
        return SQL_ERROR;
    char *fixed = fix_delete(sql, len);
    if (!fixed)
        return f(stmt, sql, len);
    SQLRETURN rc = f(stmt, (SQLCHAR *)fixed, SQL_NTS);
    free(fixed);
    return rc;
}

SQLRETURN SQL_API SQLPrepare(SQLHSTMT stmt, SQLCHAR *sql, SQLINTEGER len)
{
    return call_fixed("SQLPrepare", stmt, sql, len);
}

SQLRETURN SQL_API SQLExecDirect(SQLHSTMT stmt, SQLCHAR *sql, SQLINTEGER len)
{
    return call_fixed("SQLExecDirect", stmt, sql, len);
}
