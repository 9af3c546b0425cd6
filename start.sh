#!/bin/bash
# Starts the program on the current DISPLAY: builds it, lays out the install folder and the registry
# values it reads (an evaluation copy: no licence values), then runs it under Mono.
# Usage: ./start.sh [score.vms [-d] | -suite file.sui]
set -e
args=()
for a in "$@"; do [ -e "$a" ] && a=$(realpath "$a"); args+=("$a"); done
cd "$(dirname "$0")"
dotnet build VMS/VMS.csproj -nologo -v q >/dev/null
dotnet build stubs/HelpViewer/HelpViewer.csproj -nologo -v q >/dev/null
inst="${VMS_INSTALL:-$HOME/.vms-install}"
mkdir -p "$inst"
cp -r install/. "$inst/"
cp stubs/HelpViewer/bin/Debug/net48/BeltelioHelp.exe "$inst/bin/"
csharp -e '
var key = "Software\\Calbetec\\Virtual Music Stand";
var user = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key);
user.SetValue("InstDir", "'"$inst"'/");
if (user.GetValue("ShowUpdate") == null) user.SetValue("ShowUpdate", "0");
user.Close();
Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key).Close();'
MONO_IOMAP=all exec mono VMS/bin/Debug/net48/VMS.exe "${args[@]}"
