#!/usr/bin/env bash
# Starts the repository site on 127.0.0.1:PORT (the argument, else $SITE_PORT, else 8080):
# fastcgi-mono-server4 on PORT+1 behind nginx. Builds first when the site's bin/ is empty, and
# creates App_Data/TorvaFen.db from the shipped schema when it is absent. Runs until stopped.
set -e
here=$(cd "$(dirname "$0")" && pwd)
site=$here/src
port=${1:-${SITE_PORT:-8080}}
fcgi_port=$((port + 1))

[ -f "$site/bin/TorvaFen.Repository.dll" ] || dotnet build "$here/TorvaFen.Repository.csproj"
[ -f "$site/App_Data/TorvaFen.db" ] || sqlite3 "$site/App_Data/TorvaFen.db" < "$site/App_Data/TorvaFen.sql"

prefix=$(mktemp -d)
sed -e "s|@PREFIX@|$prefix|g" -e "s|@PORT@|$port|g" -e "s|@FCGI_PORT@|$fcgi_port|g" -e "s|@SITE@|$site|g" \
    "$here/nginx.conf" > "$prefix/nginx.conf"

# Clients publish Windows paths: with MONO_IOMAP=all, '\' splits them as it does on Windows.
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi_port &
trap 'kill $! 2>/dev/null' EXIT
nginx -p "$prefix" -c "$prefix/nginx.conf"
