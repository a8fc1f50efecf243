#!/bin/bash
# Builds everything, then serves TimePhoto on http://127.0.0.1:8080/ and dnnTimeline on
# http://127.0.0.1:8081/ (fastcgi-mono-server4 behind nginx) until stopped.
# "./run.sh test" starts the sites in the background, runs the tests and stops the sites.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
dotnet build TimePhoto/TimePhoto.csproj
dotnet build dnnTimeline/dnnTimeline.csproj
mkdir -p 'c:\photos\'
RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN;
    fastcgi_temp_path $RUN;
    server { listen 127.0.0.1:8080; root $ROOT/TimePhoto; location / { fastcgi_pass 127.0.0.1:9000; include fastcgi.conf; } }
    server { listen 127.0.0.1:8081; root $ROOT/dnnTimeline; location / { fastcgi_pass 127.0.0.1:9001; include fastcgi.conf; } }
}
CONF
cat > "$RUN/fastcgi.conf" <<CONF
include /etc/nginx/fastcgi_params;
fastcgi_index Default.aspx;
fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
fastcgi_param PATH_INFO "";
CONF
fastcgi-mono-server4 /applications=/:"$ROOT/TimePhoto" /socket=tcp:127.0.0.1:9000 &
PIDS=$!
fastcgi-mono-server4 /applications=/:"$ROOT/dnnTimeline" /socket=tcp:127.0.0.1:9001 &
PIDS="$PIDS $!"
nginx -c "$RUN/nginx.conf" -g 'daemon off;' &
PIDS="$PIDS $!"
trap 'kill $PIDS' EXIT
if [ "$1" = test ]; then
    for i in $(seq 60); do
        curl -sfo /dev/null http://127.0.0.1:8080/TimePhoto.ashx && curl -sfo /dev/null http://127.0.0.1:8081/Default.aspx && break
        sleep 1
    done
    dotnet test tests
else
    wait
fi
