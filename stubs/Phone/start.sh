#!/bin/bash
# Starts the CNService replacement and the FTP server, then the phone on standard input; stops both when the phone exits.
cd "$(dirname "$0")/../.." || exit 1
log=/tmp/galvevo-servers.log; : >"$log"
svc=stubs/CNService/bin/Debug/net10.0/CNService.dll phone=stubs/Phone/bin/Debug/net48/Phone.exe
[ -f $phone ] && [ -f $svc ] || dotnet build GalveVo.slnx -v q >>"$log" 2>&1 || [ -f $phone ] || { cat "$log"; exit 1; }
export CNSERVICE_PORT=${CNSERVICE_PORT:-8733} FTP_PORT=${FTP_PORT:-2121}
export CNSERVICE_URL=${CNSERVICE_URL:-http://127.0.0.1:$CNSERVICE_PORT/CNService.asmx}
pids=() ports=()
[ -f $svc ] && { dotnet $svc >>"$log" 2>&1 & pids+=($!) ports+=($CNSERVICE_PORT); }
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$FTP_PORT" -d stubs/ftp >>"$log" 2>&1 & pids+=($!) ports+=($FTP_PORT)
trap 'kill ${pids[*]} 2>/dev/null' EXIT
for p in "${ports[@]}"; do
  for i in $(seq 150); do (exec 3<>/dev/tcp/127.0.0.1/$p) 2>/dev/null && break; sleep 0.1; done
done
mono $phone
