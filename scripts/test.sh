#!/bin/bash
# Builds everything and runs the tests, on a clean checkout of a new machine.
set -e
cd "$(dirname "$0")/.."
scripts/setup.sh
dotnet build Belveren.sln --no-restore -nologo -clp:NoSummary -v quiet
dotnet test tests/Belveren.Tests --no-build -nologo
