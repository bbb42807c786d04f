#!/usr/bin/env bash
# Starts (or stops) the peers the network tests talk to, all on 127.0.0.1:
# the WCS stand-in (HTTP 9080, JSON socket 9680), the telnet device stand-in (9023)
# and Debian's pyftpdlib serving tests/CalraNor/Net/FtpRoot (2121, user calra / calra123).
set -euo pipefail
cd "$(dirname "$0")/.."
RUN=/tmp/calranor-peers

if [ "${1:-start}" = stop ]; then
    [ -f $RUN/pids ] && kill $(cat $RUN/pids) 2>/dev/null || true
    rm -f $RUN/pids
    exit 0
fi

mkdir -p $RUN
dotnet build stubs/WcsServer/WcsServer.csproj -c Release -o $RUN/wcs
dotnet build stubs/TelnetDevice/TelnetDevice.csproj -c Release -o $RUN/telnet
nohup dotnet $RUN/wcs/WcsServer.dll 9080 9680 > $RUN/wcs.log 2>&1 & echo $! >> $RUN/pids
nohup dotnet $RUN/telnet/TelnetDevice.dll 9023 > $RUN/telnet.log 2>&1 & echo $! >> $RUN/pids
nohup /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -u calra -P calra123 \
    -d "$PWD/tests/CalraNor/Net/FtpRoot" > $RUN/ftp.log 2>&1 & echo $! >> $RUN/pids

for port in 9080 9680 9023 2121; do
    for i in $(seq 100); do
        (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break
        sleep 0.2
    done
done
