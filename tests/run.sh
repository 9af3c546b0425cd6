#!/bin/bash
# Builds everything and runs the xunit tests under Mono and Xvfb. Extra arguments go to xunit.console.
set -e
cd "$(dirname "$0")/.."
flock /tmp/vms-build.lock dotnet build tests/VMS.Tests.csproj -nologo -v q
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48 2>/dev/null || ls -d "$NUGET_PACKAGES"/xunit.runner.console/2.9.3/tools/net48)
export HOME=$(mktemp -d) MONO_REGISTRY_PATH=$(mktemp -d) MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner/xunit.console.exe" tests/bin/Debug/net48/VMS.Tests.dll -parallel none -noshadow "$@"
