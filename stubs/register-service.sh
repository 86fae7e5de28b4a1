#!/bin/bash
# Stand-in for installing the Windows service BrireToWindowsService: writes the ImagePath that the
# install leaves in the registry into Mono's registry ($MONO_REGISTRY_PATH, /etc/mono/registry by default).
# Usage: stubs/register-service.sh INSTALL_DIR
set -e
dir=$(cd "$1" && pwd)
key=${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/system/currentcontrolset/services/briretowindowsservice
mkdir -p "$key"
echo "<values><value name=\"ImagePath\" type=\"string\">\"$dir\\BrireToWindowsService.exe\"</value></values>" > "$key/values.xml"
