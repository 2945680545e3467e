#!/bin/bash
# Starts the program against the stand-in sync web service (stubs/server) with the sample data
# (stubs/sample): builds, copies the sample league inis into the program's folder and the sample
# game folder to $GAME_DIR (default /tmp/talrovel-game), starts the stand-in on 127.0.0.1:$PORT
# (as root also the FTP stand-in stubs/server/ftpservice.py on port 21) and runs the program from
# the game folder with http_proxy pointing at the stand-in, under xvfb-run where there is no
# display. Arguments are passed on to the program.
set -e
root=$(cd "$(dirname "$0")" && pwd)
cd "$root"
dotnet build TalroVel.csproj -nologo -v q
# The stand-in browser engine of Mono's WebBrowser control, for the viewer.
dotnet build stubs/BrowserEngine/BrowserEngine.csproj -nologo -v q -o bin/Debug/net48
cp stubs/sample/*.ini bin/Debug/net48/
game=${GAME_DIR:-/tmp/talrovel-game}
mkdir -p "$game" && cp -rn stubs/sample/game/. "$game"/
port=${PORT:-8642}
python3 stubs/server/syncservice.py --port "$port" --data stubs/sample/service &
service=$!
# The league's FTP stand-in: the program always connects to port 21, so it runs only as root.
[ "$(id -u)" != 0 ] || { /usr/bin/python3 stubs/server/ftpservice.py --data stubs/sample/service & ftp=$!; }
trap 'kill $service $ftp' EXIT
sleep 1
cd "$game"
export http_proxy=http://127.0.0.1:$port MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit
[ -n "$DISPLAY" ] || run="xvfb-run -a"
$run mono "$root/bin/Debug/net48/TalroVel.exe" "$@"
