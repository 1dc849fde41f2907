#!/usr/bin/env bash
# Starts or stops the web host: fastcgi-mono-server4 with the web root, behind an own nginx on
# 127.0.0.1:$WEB_PORT. The host runs in $RUN, where the settings' relative paths point.
set -e
. "$(dirname "$0")/env.sh"
case "$1" in
start)
    bash "$0" stop
    # The sample Melnenia root, fresh on every start, and the registry value Global reads.
    rm -rf "$RUN/PLANT"
    cp -a "$WEBROOT/sample/PLANT" "$RUN/PLANT"
    (cd "$RUN" && csharp -e 'Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\MELNENIA\\LCSERVER", "MelneniaRoot", "PLANT");')
    mkdir -p "$RUN/nginx"
    cat > "$RUN/nginx/nginx.conf" <<CONF
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $RUN/nginx/body;
    fastcgi_temp_path $RUN/nginx/fastcgi;
    proxy_temp_path $RUN/nginx/proxy;
    uwsgi_temp_path $RUN/nginx/uwsgi;
    scgi_temp_path $RUN/nginx/scgi;
    client_max_body_size 64m;
    server {
        listen 127.0.0.1:$WEB_PORT;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME $WEBROOT\$fastcgi_script_name;
            fastcgi_read_timeout 300s;
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
        }
    }
}
CONF
    . "$ROOT/scripts/userdb.sh" >/dev/null
    build_winpath
    (cd "$RUN" && exec env ODBCSYSINI="$ODBCSYSINI" LD_PRELOAD="$WINPATH" MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 < /dev/null) &
    echo $! > "$RUN/fastcgi.pid"
    nginx -c "$RUN/nginx/nginx.conf"
    for i in $(seq 1 60); do
        if curl -sf -o /dev/null "http://127.0.0.1:$WEB_PORT/CommunicationServer.asmx?WSDL"; then break; fi
        sleep 1
    done
    echo "The service: http://127.0.0.1:$WEB_PORT/CommunicationServer.asmx"
    ;;
stop)
    [ -f "$RUN/nginx/nginx.pid" ] && nginx -c "$RUN/nginx/nginx.conf" -s stop 2>/dev/null || true
    [ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true
    rm -f "$RUN/fastcgi.pid"
    ;;
*) echo "usage: $0 start|stop"; exit 2;;
esac
