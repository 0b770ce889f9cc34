/*
 * Stand-in for the client's native library ClientNativeCalls.dll on Linux:
 * src/NativeCalls.cs P/Invokes "ClientNativeCalls.dll", which Mono resolves to
 * libClientNativeCalls.so in the exe's folder.
 *
 * - InitDatabase registers an SQL function sqlcipher_export(schema) with every
 *   SQLite connection opened afterwards (sqlite3_auto_extension). It copies the
 *   schema and rows of "main" into the attached database named by the argument,
 *   e.g. one attached with ATTACH ... AS encrypted KEY '...'.
 * - GetDbName / GetDbPassword derive a file name and a key from a user id with
 *   FNV-1a 64-bit (a plain, non-cryptographic hash) over the id after a fixed
 *   prefix: the same id always gives the same result, different ids give
 *   different ones (barring a hash collision). Name: "<16 hex>.db"; key: 32 hex.
 * - GetPayload returns a copy of its argument unchanged.
 * GetName is declared on the C# side but never called, so it is not provided.
 * Every returned string is malloc'd; the caller may release it with free().
 *
 * Must be linked against the SQLite3 Multiple Ciphers library that the client
 * loads (libsqlite3mc.so from the SQLite3MC.PCLRaw.lib NuGet package, placed
 * beside this library; rpath $ORIGIN), so both use the same SQLite instance.
 */
#define _POSIX_C_SOURCE 200809L  /* strdup */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The few parts of the public SQLite C API used here (see sqlite.org/c3ref). */
typedef struct sqlite3 sqlite3;
typedef struct sqlite3_context sqlite3_context;
typedef struct sqlite3_value sqlite3_value;
#define SQLITE_OK 0
#define SQLITE_NOMEM 7
#define SQLITE_UTF8 1
#define SQLITE_DBCONFIG_ENABLE_FKEY 1002
int sqlite3_auto_extension(void (*xEntryPoint)(void));
int sqlite3_create_function(sqlite3 *db, const char *zFunctionName, int nArg,
                            int eTextRep, void *pApp,
                            void (*xFunc)(sqlite3_context *, int, sqlite3_value **),
                            void (*xStep)(sqlite3_context *, int, sqlite3_value **),
                            void (*xFinal)(sqlite3_context *));
sqlite3 *sqlite3_context_db_handle(sqlite3_context *ctx);
const unsigned char *sqlite3_value_text(sqlite3_value *v);
void sqlite3_result_error(sqlite3_context *ctx, const char *msg, int n);
int sqlite3_exec(sqlite3 *db, const char *sql,
                 int (*callback)(void *, int, char **, char **), void *arg,
                 char **errmsg);
int sqlite3_db_config(sqlite3 *db, int op, ...);
char *sqlite3_mprintf(const char *fmt, ...);
void sqlite3_free(void *p);

typedef int (*row_fn)(void *, int, char **, char **);

/* State shared by the steps of one sqlcipher_export call. */
struct export {
    sqlite3 *db;
    const char *schema;  /* target schema name */
    char *err;           /* first error message */
};

/* Runs sql (NULL meaning out of memory), calling cb for each result row. */
static int run(struct export *x, const char *sql, row_fn cb, void *arg)
{
    char *err = NULL;
    int rc = sql == NULL ? SQLITE_NOMEM : sqlite3_exec(x->db, sql, cb, arg, &err);
    if (rc != SQLITE_OK && x->err == NULL)
        x->err = err != NULL ? err : sqlite3_mprintf("sqlcipher_export: error %d", rc);
    else
        sqlite3_free(err);
    return rc != SQLITE_OK;
}

/* run() for a statement made by sqlite3_mprintf, which is freed here. */
static int run_owned(struct export *x, char *sql, row_fn cb, void *arg)
{
    int rc = run(x, sql, cb, arg);
    sqlite3_free(sql);
    return rc;
}

/*
 * sqlite_master keeps each CREATE statement normalised to "CREATE <kind> name..."
 * (no TEMP, IF NOT EXISTS or schema qualifier), so the target schema is put in
 * front of the object name. Triggers and views then resolve unqualified table
 * names in their own schema; an index's table is always in the index's schema.
 * Anything else (a virtual table) is refused.
 */
static int create_in_target(void *arg, int ncol, char **val, char **col)
{
    static const char *const prefixes[] = {
        "CREATE TABLE ", "CREATE INDEX ", "CREATE UNIQUE INDEX ",
        "CREATE VIEW ", "CREATE TRIGGER ",
    };
    struct export *x = arg;
    const char *sql = val[0];
    (void)ncol;
    (void)col;
    for (size_t i = 0; i < sizeof prefixes / sizeof prefixes[0]; i++) {
        size_t n = strlen(prefixes[i]);
        if (strncasecmp(sql, prefixes[i], n) == 0)
            return run_owned(x, sqlite3_mprintf("%.*s\"%w\".%s", (int)n, sql, x->schema, sql + n),
                             NULL, NULL);
    }
    x->err = sqlite3_mprintf("sqlcipher_export: cannot copy: %s", sql);
    return 1;
}

static int copy_rows(void *arg, int ncol, char **val, char **col)
{
    struct export *x = arg;
    (void)ncol;
    (void)col;
    return run_owned(x, sqlite3_mprintf("INSERT INTO \"%w\".\"%w\" SELECT * FROM main.\"%w\";",
                                        x->schema, val[0], val[0]), NULL, NULL);
}

static int set_flag(void *arg, int ncol, char **val, char **col)
{
    (void)ncol;
    (void)val;
    (void)col;
    *(int *)arg = 1;
    return 0;
}

/* main's objects, without SQLite's own (sqlite_sequence, sqlite_stat1, ...). */
#define USER_OBJECTS " FROM main.sqlite_master WHERE name NOT LIKE 'sqlite\\_%' ESCAPE '\\'" \
                     " AND sql IS NOT NULL"

static int export_all(struct export *x)
{
    int sequence = 0;
    if (run(x, "SELECT sql" USER_OBJECTS " AND type = 'table' ORDER BY rowid;",
            create_in_target, x)
        || run(x, "SELECT name" USER_OBJECTS " AND type = 'table' ORDER BY rowid;",
               copy_rows, x))
        return 1;
    /* AUTOINCREMENT counters: the inserts above set the target's to the largest
     * key copied; replace them with main's own, which may be higher. */
    if (run_owned(x, sqlite3_mprintf(
                      "SELECT 1 FROM main.sqlite_master WHERE name = 'sqlite_sequence'"
                      " INTERSECT SELECT 1 FROM \"%w\".sqlite_master"
                      " WHERE name = 'sqlite_sequence';", x->schema), set_flag, &sequence)
        || (sequence && run_owned(x, sqlite3_mprintf(
                            "DELETE FROM \"%w\".sqlite_sequence; INSERT INTO \"%w\".sqlite_sequence"
                            " SELECT * FROM main.sqlite_sequence;", x->schema, x->schema),
                        NULL, NULL)))
        return 1;
    /* Indexes and views before triggers, which may refer to views. */
    return run(x, "SELECT sql" USER_OBJECTS " AND type IN ('index', 'view', 'trigger')"
                  " ORDER BY type = 'trigger', type = 'view', rowid;", create_in_target, x);
}

static void sqlcipher_export(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    struct export x = { sqlite3_context_db_handle(ctx), NULL, NULL };
    int fkeys = 0;
    int failed = 1;
    (void)argc;
    x.schema = (const char *)sqlite3_value_text(argv[0]);
    if (x.schema == NULL || strcasecmp(x.schema, "main") == 0) {
        sqlite3_result_error(ctx, "sqlcipher_export: expects the name of an attached database", -1);
        return;
    }
    /* Rows are copied table by table, so a child table may be filled before its
     * parent: foreign key enforcement is switched off meanwhile, then restored. */
    sqlite3_db_config(x.db, SQLITE_DBCONFIG_ENABLE_FKEY, -1, &fkeys);
    if (fkeys)
        sqlite3_db_config(x.db, SQLITE_DBCONFIG_ENABLE_FKEY, 0, NULL);
    /* One transaction: all or nothing, and the target file is synced once. */
    if (run(&x, "SAVEPOINT sqlcipher_export;", NULL, NULL) == 0) {
        failed = export_all(&x);
        if (failed)
            sqlite3_exec(x.db, "ROLLBACK TO sqlcipher_export;", NULL, NULL, NULL);
        failed |= run(&x, "RELEASE sqlcipher_export;", NULL, NULL);
    }
    if (fkeys)
        sqlite3_db_config(x.db, SQLITE_DBCONFIG_ENABLE_FKEY, 1, NULL);
    if (failed)
        sqlite3_result_error(ctx, x.err != NULL ? x.err : "sqlcipher_export: out of memory", -1);
    sqlite3_free(x.err);
}

static int register_export(sqlite3 *db, char **errmsg, const void *api)
{
    (void)errmsg;
    (void)api;
    return sqlite3_create_function(db, "sqlcipher_export", 1, SQLITE_UTF8, NULL,
                                   sqlcipher_export, NULL, NULL);
}

void InitDatabase(void)
{
    sqlite3_auto_extension((void (*)(void))register_export);
}

/* FNV-1a 64-bit of prefix followed by text. */
static uint64_t fnv1a(const char *prefix, const char *text)
{
    uint64_t h = 0xcbf29ce484222325u;
    for (const char *p = prefix; *p; p++)
        h = (h ^ (unsigned char)*p) * 0x100000001b3u;
    for (const char *p = text; *p; p++)
        h = (h ^ (unsigned char)*p) * 0x100000001b3u;
    return h;
}

char *GetDbName(const char *userId)
{
    char *s = malloc(16 + sizeof ".db");
    if (userId == NULL || s == NULL) {
        free(s);
        return NULL;
    }
    sprintf(s, "%016llx.db", (unsigned long long)fnv1a("db-name:", userId));
    return s;
}

char *GetDbPassword(const char *userId)
{
    char *s = malloc(32 + 1);
    if (userId == NULL || s == NULL) {
        free(s);
        return NULL;
    }
    sprintf(s, "%016llx%016llx", (unsigned long long)fnv1a("db-key-1:", userId),
            (unsigned long long)fnv1a("db-key-2:", userId));
    return s;
}

char *GetPayload(const char *payload)
{
    return payload == NULL ? NULL : strdup(payload);
}
