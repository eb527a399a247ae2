#!/usr/bin/env bash
# Builds and runs the tests. The example site (serve.sh) is started for them and stopped after;
# PostgreSQL, behind the installer test's SQL Server stand-in, is started if it is down.
set -euo pipefail
cd "$(dirname "$0")"
export BRARERIO_PORT=${BRARERIO_PORT:-8080}
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
setsid bash serve.sh > /tmp/brarerio-serve.log 2>&1 &
site=$!
trap 'kill -- -$site' EXIT
for i in $(seq 120); do
    curl -s -o /dev/null http://127.0.0.1:$BRARERIO_PORT/Default.aspx && break
    sleep 1
done
dotnet test Brarerio.sln
