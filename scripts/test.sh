#!/bin/bash
# Builds everything and runs the tests, on a clean checkout of a new machine.
set -e
cd "$(dirname "$0")/.."
scripts/setup.sh
# Mono takes the culture from LANG; the product expects a specific one (it reads the region of it).
export LANG=en_US.UTF-8
dotnet build Belveren.sln --no-restore -nologo -clp:NoSummary -v quiet
dotnet test Belveren.sln --no-build -nologo
