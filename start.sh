#!/usr/bin/env bash
# Builds the program (and its QR shim) and starts it with Mono. Run test.sh once first on a new
# machine: it installs Mono and the rest.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src/DrawTools.csproj -v quiet -nologo >/dev/null
export MONO_IOMAP=all
exec mono src/bin/Debug/net48/DrawTools.exe "$@"
