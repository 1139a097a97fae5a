#!/usr/bin/env bash
# Starts the job engine: creates the database if it is missing (db/setup.sh), builds the host and runs it under Mono
# until Ctrl+C or SIGTERM. Database settings: host/App.config, overridden by CYVIRIX_DB_* variables.
set -euo pipefail
cd "$(dirname "$0")/.."
bash db/setup.sh
dotnet build host/cyviRix.JobEngine.Host.csproj -c Release -nologo -v q
export MONO_IOMAP=all
exec mono "host/bin${BUILD_SLOT:+.$BUILD_SLOT}/Release/net48/cyviRix.JobEngine.Host.exe" "$@"
