#!/usr/bin/env bash
# Builds the report site and serves it on http://127.0.0.1:PORT/ until stopped:
#   ./start.sh [port [site root]]      (default: 8080 and src/)
# The site runs in fastcgi-mono-server4 behind nginx; this script installs nothing.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-8080}
site=$(cd "${2:-$here/src}" && pwd)

missing=""
for tool in dotnet mono fastcgi-mono-server4 nginx; do
    command -v "$tool" >/dev/null || missing="$missing $tool"
done
if [ -n "$missing" ]; then
    echo "start.sh: missing:$missing (apt-get install mono-complete mono-fastcgi-server4 nginx-light, and the .NET SDK)" >&2
    exit 1
fi

dotnet build "$here/src/Report.csproj" -nologo -v q

fcgi=$((port + 1))
while (exec 3<>"/dev/tcp/127.0.0.1/$fcgi") 2>/dev/null; do fcgi=$((fcgi + 1)); done
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
master_process off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    server {
        listen 127.0.0.1:$port;
        root $site;
        location / {
            fastcgi_pass 127.0.0.1:$fcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF

trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
fastcgi-mono-server4 "/applications=/:$site/" "/socket=tcp:127.0.0.1:$fcgi" &
nginx -e "$run/error.log" -p "$run" -c "$run/nginx.conf" &
echo "Serving $site on http://127.0.0.1:$port/"
wait -n
