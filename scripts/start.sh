#!/usr/bin/env bash
# Starts the web service (nginx + mono-fastcgi-server4 in IIS's place) at http://127.0.0.1:8080,
# the file server for updatefiles at 127.0.0.1:8091, the geocoder stand-in at 127.0.0.1:8092 and box
# stand-ins at 127.0.0.2 and 127.0.0.3.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
ROOT=$(pwd); SITE=$ROOT/002_StbVerwaltung; RUN=$ROOT/.run
mkdir -p "$RUN/tmp" "$SITE/updatefiles/stb"
export MONO_IOMAP=all
cat > "$RUN/nginx.conf" <<CONF
daemon on; pid $RUN/nginx.pid; error_log $RUN/nginx.log; user root;
events {}
http {
    access_log off; client_body_temp_path $RUN/tmp; fastcgi_temp_path $RUN/tmp; proxy_temp_path $RUN/tmp;
    uwsgi_temp_path $RUN/tmp; scgi_temp_path $RUN/tmp;
    server { listen 127.0.0.1:8080; location / { root $SITE; include /etc/nginx/fastcgi_params;
        fastcgi_param PATH_INFO ""; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_pass 127.0.0.1:9000; } }
    server { listen 127.0.0.1:8091; root $SITE/updatefiles; }
}
CONF
start() { nohup "$@" >> "$RUN/$1-$$.log" 2>&1 & echo $! >> "$RUN/pids"; }
start fastcgi-mono-server4 /applications=/:$SITE /socket=tcp:127.0.0.1:9000
nginx -c "$RUN/nginx.conf"
start mono stubs/Geocoder/bin/Debug/net48/Geocoder.exe http://127.0.0.1:8092/ 002_StbVerwaltung/assets/js/cities.csv
for n in $(seq 30); do curl -sf http://127.0.0.1:8080/api/StbData/getAllCities >/dev/null && break; sleep 1; done
for i in 2 3; do
    start mono stubs/StbDevice/bin/Debug/net48/StbDevice.exe 127.0.0.$i STB000000$i http://127.0.0.1:8080; sleep 1
done
echo "started: http://127.0.0.1:8080/api/StbData/..."
