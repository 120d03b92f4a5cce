#!/usr/bin/env bash
# Builds the site and starts it on 127.0.0.1: the SQL Server stand-in (stubs/SqlServer),
# fastcgi-mono-server4 and nginx. A new database is made from src/gardavo.sql and the .sql
# files named on the command line; an existing one is kept.
#   ./start.sh [seed.sql ...]       GARDAVO_DB=file picks the database (default run/gardavo.db)
#   ./start.sh stop                 stops what an earlier start left running
set -e
root=$(cd "$(dirname "$0")" && pwd)
run=$root/run
mkdir -p "$run"
for pid in "$run"/*.pid; do
	[ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
	rm -f "$pid"
done
[ "$1" = stop ] && exit 0
wait_port() { for i in $(seq 1 300); do (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0; sleep 0.2; done; echo "port $1 did not open" >&2; exit 1; }
free_port() { for i in $(seq 1 100); do (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null || return 0; sleep 0.1; done; }
db=$(realpath -m "${GARDAVO_DB:-$run/gardavo.db}")
sql=()
if [ ! -f "$db" ]; then
	sql=("$root/src/gardavo.sql")
	for f in "$@"; do sql+=("$(realpath "$f")"); done
fi
dotnet build "$root/gardavo.csproj" -nologo -v q
dotnet build "$root/stubs/SqlServer/SqlServer.csproj" -nologo -v q
free_port 14330; free_port 9010; free_port 8080
nohup dotnet "$root/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" 14330 "$db" "${sql[@]}" > "$run/sqlserver.log" 2>&1 &
echo $! > "$run/sqlserver.pid"
wait_port 14330
nohup fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9010 > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
wait_port 9010
sed -e "s#@RUN@#$run#g" -e "s#@SITE@#$root/src#g" "$root/nginx.conf" > "$run/nginx.conf"
nginx -c "$run/nginx.conf" -p "$run"
wait_port 8080
echo "site: http://127.0.0.1:8080/index.aspx   admin: http://127.0.0.1:8080/down_admin/default.aspx"
