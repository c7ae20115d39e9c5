#!/usr/bin/env bash
# Builds the whole solution and runs its tests against a throw-away local PostgreSQL
# (Debian's postgresql, installed when missing). The MongoDB stand-in starts inside the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! ls /usr/lib/postgresql/*/bin/pg_ctl >/dev/null 2>&1; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
port=${BRILALIA_PG_PORT:-55432}
data=$(mktemp -d /tmp/brilalia-pg.XXXXXX)
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
[ "$(id -u)" = 0 ] && chown postgres "$data"
as_pg "$pgbin/initdb" -D "$data" -A trust -U postgres >/dev/null
as_pg "$pgbin/pg_ctl" -D "$data" -l "$data/log" -w -o "-p $port -k /tmp -c listen_addresses=127.0.0.1" start >/dev/null
trap 'as_pg "$pgbin/pg_ctl" -D "$data" -m fast stop >/dev/null; rm -rf "$data"' EXIT
export BRILALIA_TEST_PG="Host=127.0.0.1;Port=$port;Username=postgres"
dotnet test BrilaLia.sln "$@"
