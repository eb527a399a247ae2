#!/usr/bin/env bash
# Builds, puts the assemblies in example/bin and serves example/ with Mono's FastCGI server behind
# nginx on http://127.0.0.1:$BRARERIO_PORT/ (default 8080; the FastCGI server takes the next port).
set -euo pipefail
cd "$(dirname "$0")"
port=${BRARERIO_PORT:-8080}
dotnet build 002_BrarerioWebUI/Brarerio.Web.UI.csproj -c Release
dotnet build 001_BrarerioWeb/Brarerio.Web.csproj -c Release
mkdir -p example/bin
cp 001_BrarerioWeb/bin/Release/net48/Brarerio.Web.dll 002_BrarerioWebUI/bin/Release/net48/Brarerio.Web.UI.dll example/bin/
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$port;
        root $PWD/example;
        index Default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:$((port + 1));
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$PWD/example/" /socket=tcp:127.0.0.1:$((port + 1)) &
trap 'kill $!' EXIT
nginx -c "$run/nginx.conf" -g 'daemon off;'
