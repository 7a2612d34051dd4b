#!/usr/bin/env bash
# Builds and starts the payment service on http://127.0.0.1:8080/ with what it needs: MariaDB with
# the commercial-system stand-in data, the Oracle proxy stand-in (stubs/OraProxy), the own SQLite
# database (created from web/App_Data/schema.sql when missing), fastcgi-mono-server4 and nginx.
# "./start.sh stop" stops what it started.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
run=$root/.run
mkdir -p "$run"

stop() {
    [ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -s stop 2>/dev/null || true
    for name in fastcgi oraproxy; do
        [ -f "$run/$name.pid" ] && kill "$(cat "$run/$name.pid")" 2>/dev/null || true
        rm -f "$run/$name.pid"
    done
}
stop
[ "${1:-}" = stop ] && exit 0

dotnet build "$root/src/PagoService.csproj" -nologo -v q
dotnet build "$root/stubs/OraProxy/OraProxy.csproj" -nologo -v q

service mariadb start >/dev/null
mariadb < "$root/stubs/OraProxy/oracle.sql"
[ -f "$root/web/App_Data/evsatia.db" ] || sqlite3 "$root/web/App_Data/evsatia.db" < "$root/web/App_Data/schema.sql"

nohup mono "$root/stubs/OraProxy/bin/Debug/net48/OraProxy.exe" > "$run/oraproxy.log" 2>&1 &
echo $! > "$run/oraproxy.pid"
nohup fastcgi-mono-server4 /applications=/:"$root/web" /socket=tcp:127.0.0.1:9000 > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

mkdir -p "$run/nginx"
cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/nginx/body;
    fastcgi_temp_path $run/nginx/fastcgi;
    proxy_temp_path $run/nginx/proxy;
    uwsgi_temp_path $run/nginx/uwsgi;
    scgi_temp_path $run/nginx/scgi;
    server {
        listen 127.0.0.1:8080;
        root $root/web;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c "$run/nginx.conf"

for service in PagoService CSB57 ContractMailInfoService FacturasPendientesService HistorialConsumo; do
    for try in $(seq 120); do
        curl -sf -o /dev/null "http://127.0.0.1:8080/$service.svc?wsdl" && break
        [ "$try" = 120 ] && { echo "$service.svc did not answer; see $run/fastcgi.log" >&2; exit 1; }
        sleep 1
    done
    echo "http://127.0.0.1:8080/$service.svc"
done
