#!/usr/bin/env bash
# Builds the screen, makes the database when it is missing, and serves it on http://127.0.0.1:8080/
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
dotnet build src/UID02183A.csproj -v q -nologo
mkdir -p web/App_Data
[ -f web/App_Data/ixlelin.db ] || sqlite3 web/App_Data/ixlelin.db < db/ixlelin.sql
fastcgi-mono-server4 /applications=/:"$ROOT/web/" /socket=tcp:127.0.0.1:9000 &
trap 'kill $! 2>/dev/null' EXIT
nginx -p "$ROOT/" -c "$ROOT/nginx.conf"
