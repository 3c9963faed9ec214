#!/usr/bin/env bash
# TALDAREN: build, start, stop and test the program on this machine.
#   ./run.sh build   builds Products.dll (into web/bin), the AjaxControlToolkit and SQL Server stand-ins, and the tests
#   ./run.sh start   builds, then starts PostgreSQL, the SQL Server stand-in, the SMTP receiver, fastcgi-mono-server4 and nginx
#   ./run.sh stop    stops what start started
#   ./run.sh test    builds, starts what the tests need, runs the tests and prints "N passed, N failed"
set -u
cd "$(dirname "$0")"
ROOT=$(pwd)
RUN=$ROOT/.run
HTTP_PORT=8080
FASTCGI_PORT=9000
TDS_PORT=1433
SMTP_PORT=25
PG_CONNECTION="Host=127.0.0.1;Port=5432;Username=taldaren;Password=taldaren;Database=taldaren"
URL=http://127.0.0.1:$HTTP_PORT/WebPages/LoginPage.aspx

build() {
    dotnet build Products.csproj -nologo -v q || return 1
    dotnet build stubs/SqlServer/SqlServer.csproj -c Release -nologo -v q || return 1
}

running() {
    [ -f "$RUN/$1.pid" ] && kill -0 "$(cat "$RUN/$1.pid")" 2>/dev/null
}

wait_port() {
    for _ in $(seq 1 60); do
        (echo > "/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 1
    done
    echo "nothing answers on port $1" >&2
    return 1
}

start_database() {
    if ! pg_lsclusters -h 2>/dev/null | grep -q ' online'; then
        pg_ctlcluster 15 main start || return 1
        touch "$RUN/postgresql.started"
    fi
    if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='taldaren'\"" | grep -q 1; then
        su postgres -c "psql -q -c \"CREATE ROLE taldaren LOGIN PASSWORD 'taldaren'\"" 2>/dev/null
        su postgres -c "psql -q -c \"CREATE DATABASE taldaren OWNER taldaren\"" || return 1
        su postgres -c "psql -q -d taldaren -c \"CREATE EXTENSION IF NOT EXISTS citext; ALTER DATABASE taldaren SET datestyle='ISO, MDY'\"" || return 1
        for f in db/*.sql; do
            PGPASSWORD=taldaren psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U taldaren -d taldaren -f "$f" || return 1
        done
    fi
}

start() {
    mkdir -p "$RUN"
    build || return 1
    start_database || return 1
    if ! running sqlserver; then
        dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll "$TDS_PORT" "$PG_CONNECTION" > "$RUN/sqlserver.log" 2>&1 &
        echo $! > "$RUN/sqlserver.pid"
    fi
    if ! running smtp; then
        python3 -u -m smtpd -n -c DebuggingServer 127.0.0.1:$SMTP_PORT > "$RUN/smtp.log" 2>&1 &
        echo $! > "$RUN/smtp.pid"
    fi
    if ! running fastcgi; then
        LANG=C fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:$FASTCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
        echo $! > "$RUN/fastcgi.pid"
    fi
    if ! running nginx; then
        cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events { worker_connections 64; }
http {
    access_log off;
    client_max_body_size 20m;
    client_body_temp_path $RUN/nginx_body;
    fastcgi_temp_path $RUN/nginx_fastcgi;
    server {
        listen 127.0.0.1:$HTTP_PORT;
        root $ROOT/web;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF
        nginx -c "$RUN/nginx.conf" || return 1
    fi
    wait_port $TDS_PORT && wait_port $FASTCGI_PORT && wait_port $HTTP_PORT || return 1
    curl -s -o /dev/null --max-time 300 "$URL"
    echo "TALDAREN is running: $URL"
}

stop() {
    for name in nginx fastcgi smtp sqlserver; do
        if running $name; then
            kill "$(cat "$RUN/$name.pid")"
        fi
        rm -f "$RUN/$name.pid"
    done
    if [ -f "$RUN/postgresql.started" ]; then
        pg_ctlcluster 15 main stop
        rm -f "$RUN/postgresql.started"
    fi
}

run_tests() {
    start || return 1
    dotnet build tests/Tests.csproj -nologo -v q || return 1
    runner=$(find "$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')" -path '*xunit.runner.console/2.9.3/tools/net48/xunit.console.exe' | head -n 1)
    mono "$runner" tests/bin/Tests.dll -xml "$RUN/tests.xml" -noshadow
    python3 - "$RUN/tests.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors'))} failed")
sys.exit(0 if a.get("failed") == "0" and a.get("errors") == "0" else 1)
PY
}

case "${1:-}" in
    build) build ;;
    start) start ;;
    stop) stop ;;
    test) run_tests ;;
    *) echo "usage: $0 build|start|stop|test" >&2; exit 2 ;;
esac
