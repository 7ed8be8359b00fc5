#!/usr/bin/env bash
# Starts webapiControl on 127.0.0.1 with the stand-ins for its hosts: the SQL Server stand-in
# (stubs/SqlServer), and, for IIS, Debian's fastcgi-mono-server4 serving src/ behind Debian's nginx.
# Builds first if needed. Ctrl-C (or SIGTERM) stops all of them.
# Ports: PORT (http, default 8080), FASTCGI_PORT (default 9000); the SQL Server stand-in listens on
# the port that servidor names in src/Web.config.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
port=${PORT:-8080}
fastcgi_port=${FASTCGI_PORT:-9000}
sql_port=$(grep -o 'key="servidor" value="127.0.0.1,[0-9]*"' "$root/src/Web.config" | grep -o '[0-9]*"$' | tr -d '"')
run=$root/.run
mkdir -p "$run/logs" "$run/tmp" "$run/trazas/trace"

for proyecto in src/webapiControl.csproj stubs/SqlServer/SqlServer.csproj; do
  dotnet build "$root/$proyecto" -nologo > "$run/logs/build.log" || { cat "$run/logs/build.log"; exit 1; }
done

pids=()
stop() { trap - INT TERM EXIT; kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true; }
trap stop INT TERM EXIT

# The login and password that usuario_log and clave_log (decrypted) in src/Web.config name.
dotnet "$root/stubs/SqlServer/bin/SqlServer.dll" --port "$sql_port" --login webapi_log --password ClaveLog2026 \
  > "$run/logs/sqlserver.log" 2>&1 &
pids+=($!)
until grep -q listening "$run/logs/sqlserver.log"; do
  kill -0 "${pids[@]}" 2>/dev/null || { cat "$run/logs/sqlserver.log" >&2; exit 1; }
  sleep 0.2
done

# Traces are written under the server's working folder (ruta_inicial in Web.config is relative);
# MONO_IOMAP lets the backslashes that TraceLog joins paths with stand.
(cd "$run" && MONO_IOMAP=all exec fastcgi-mono-server4 /applications=/:"$root/src" \
  /socket=tcp:127.0.0.1:"$fastcgi_port" > "$run/logs/fastcgi.log" 2>&1) &
pids+=($!)

sed -e "s|@RUN@|$run|g" -e "s|@SRC@|$root/src|g" -e "s|@PORT@|$port|g" -e "s|@FASTCGI_PORT@|$fastcgi_port|g" \
  "$root/stubs/nginx.conf" > "$run/nginx.conf"
nginx -p "$run" -c "$run/nginx.conf" &
pids+=($!)

# Ready when the home page answers (its first request also compiles the views).
until curl -sf -o /dev/null "http://127.0.0.1:$port/"; do
  kill -0 "${pids[@]}" 2>/dev/null || { echo "start failed: see $run/logs/" >&2; exit 1; }
  sleep 1
done
echo "webapiControl: http://127.0.0.1:$port/ (Ctrl-C stops it)"
wait
