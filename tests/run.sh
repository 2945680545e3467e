#!/bin/bash
# Builds the program and its tests, then runs the tests with the xunit console runner under Mono
# inside a virtual X display. Prints the runner's output and one line "N passed, N failed".
set -eo pipefail
cd "$(dirname "$0")/.."
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1 MONO_IOMAP=all
# The program keeps its settings under XDG_DATA_HOME: a fresh folder for each run.
export XDG_DATA_HOME=$(mktemp -d)
# Mono keeps the machine part of the registry (which the HTTPS/TLS repair writes) in files: there too.
export MONO_REGISTRY_PATH=$XDG_DATA_HOME/registry
dotnet build tests/TalroVel.Tests/TalroVel.Tests.csproj -nologo -v q -c Debug
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
set +e
xvfb-run -a mono "$runner" tests/TalroVel.Tests/bin/Debug/net48/TalroVel.Tests.dll -noshadow -parallel none "$@" 2>&1 | tee "$out"
rc=${PIPESTATUS[0]}
set -e
awk '/Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+/ { gsub(",", ""); t+=$3; e+=$5; f+=$7; s+=$9 }
     END { printf "%d passed, %d failed, %d skipped\n", t-e-f-s, e+f, s }' "$out"
exit $rc
