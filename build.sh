#!/usr/bin/env bash
# ./build.sh test   installs what is missing, builds the client, the stand-ins and the tests, runs the tests
# ./build.sh start  builds, starts the server stand-in on 127.0.0.1:5080, then the client
set -euo pipefail
cd "$(dirname "$0")"

install_missing() {
    local missing=()
    for package in mono-complete xvfb xauth libgdiplus libx11-dev libxss-dev gcc python3 xdotool "$@"; do
        dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
    done
    if [ ${#missing[@]} -gt 0 ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}"
    fi
}

build() {
    dotnet build stubs/server -c Release -v q -nologo
    dotnet build tests -c Release -v q -nologo
}

server_dll=stubs/server/bin/Release/net10.0/ServerStandIn.dll
client_exe=src/bin/Release/net48/AgileTimeTrackingCore.exe

case "${1:-}" in
test)
    install_missing
    build
    # The tests start the server stand-in themselves; their settings and data go to a fresh home.
    runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
    HOME=$(mktemp -d) SERVER_STAND_IN="$PWD/$server_dll" xvfb-run -a -s "-screen 0 1280x1024x24" \
        mono "$runner" tests/bin/Release/net48/AgileTimeTrackingCore.Tests.dll -parallel none -noshadow
    ;;
start)
    install_missing cups printer-driver-cups-pdf
    # Mono's print preview shows pages only when a printer is installed: a PDF printer in CUPS.
    lpstat -r | grep -q "is running" || cupsd
    lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
    lpadmin -d PDF
    dotnet build stubs/server -c Release -v q -nologo
    dotnet build src -c Release -v q -nologo
    dotnet "$server_dll" --urls http://127.0.0.1:5080 &
    server=$!
    trap 'kill $server' EXIT
    until (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.5; done
    if [ -n "${DISPLAY:-}" ]; then mono "$client_exe"; else xvfb-run -a -s "-screen 0 1280x1024x24" mono "$client_exe"; fi
    ;;
*)
    echo "usage: $0 test|start" >&2
    exit 2
    ;;
esac
