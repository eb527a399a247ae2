#!/usr/bin/env bash
# Runs NorteRio's DBInstaller as an installer host would, against the stand-ins in stubs/: starts
# PostgreSQL and the SQL Server stand-in, makes the target folder (a copy of example/ with the AJAX
# installer stand-in) and runs the installer host stand-in on $DISPLAY, or under xvfb-run when it is
# unset, since a failure shows a message box. "bash install.sh /u" uninstalls.
# Settings: SQLSERVER_PORT (14330), TARGETDIR (/tmp/norterio-site), SQL_USER (sa), SQL_PWD.
set -euo pipefail
cd "$(dirname "$0")"
port=${SQLSERVER_PORT:-14330}
target=${TARGETDIR:-/tmp/norterio-site}
user=${SQL_USER:-sa}
pwd=${SQL_PWD:-Norte-Rio1}
dotnet build Brarerio.sln -c Release
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
su postgres -c "psql -q -v user='$user' -v pwd='$pwd'" <<'SQL'
SELECT 'CREATE ROLE ' || quote_ident(:'user') || ' LOGIN CREATEDB PASSWORD ' || quote_literal(:'pwd')
WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = :'user') \gexec
SQL
mono stubs/SqlServer/bin/Release/net48/SqlServer.exe "$port" &
stub=$!
trap 'kill $stub' EXIT
until (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null; do
    kill -0 $stub
    sleep 0.2
done
if [ "${1:-}" != /u ]; then
    rm -rf "$target"
    cp -r example "$target"
    cp "stubs/Ajax 2.0.msi" "$target/"
fi
if [ -n "${DISPLAY:-}" ]; then xvfb=(); else xvfb=(xvfb-run -a); fi
"${xvfb[@]}" mono stubs/InstallHost/bin/Release/net48/InstallHost.exe 003_NorteRio/bin/Release/net48/NorteRio.dll "$@" \
    "/server=127.0.0.1,$port" "/user=$user" "/pwd=$pwd" "/targetdir=$target"
