#!/usr/bin/env bash
# Builds the site and serves src/ on http://127.0.0.1:8080/ (fastcgi-mono-server4 behind nginx).
#   ./run.sh          build and start
#   ./run.sh stop     stop the site
#   ./run.sh test     build, start, run the tests, stop
set -e
root="$(cd "$(dirname "$0")" && pwd)"
run="$root/.run"

stop() {
    [ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null || true
    [ -f "$run/mono.pid" ] && kill "$(cat "$run/mono.pid")" 2>/dev/null || true
    rm -f "$run/nginx.pid" "$run/mono.pid"
}

start() {
    dotnet build "$root/src/WebApplication.csproj" -nologo -v q
    # the servers must not keep fd 3 (the lock of "flock /tmp/build.lock ./run.sh") open
    mkdir -p "$run/tmp" "$root/src/App_Data/Mail" "$root/src/Uploads" "$root/src/Content/Export" "$root/src/UploadFiles/image_contents" "$root/src/Pages/Uploads"
    stop
    MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 \
        /logfile="$run/mono.log" /loglevels=Standard > "$run/mono.out" 2>&1 3>&- &
    echo $! > "$run/mono.pid"
    nginx -p "$root/" -c "$root/conf/nginx.conf" -e "$run/nginx-error.log" 3>&-
    for i in $(seq 1 60); do
        if curl -sf -o /dev/null -m 60 http://127.0.0.1:8080/Pages/Account/Login.aspx; then
            echo "site on http://127.0.0.1:8080/Pages/Account/Login.aspx"; return 0
        fi
        sleep 1
    done
    echo "the site did not start; see $run/mono.out" >&2; return 1
}

case "${1:-start}" in
    start) start ;;
    stop) stop ;;
    test) start; trap stop EXIT; dotnet test "$root/tests/Tests.csproj" -nologo ;;
esac
