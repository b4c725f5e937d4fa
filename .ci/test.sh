#!/usr/bin/env bash
# Installs what is missing on a fresh Debian machine (Mono, PostgreSQL), starts PostgreSQL on 127.0.0.1,
# builds every project and runs all tests (net48 under Mono).
set -euo pipefail
cd "$(dirname "$0")/.."
sudo=; [ "$(id -u)" = 0 ] || sudo=sudo
need=()
command -v mono >/dev/null || need+=(mono-complete)
ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1 || need+=(postgresql)
if [ ${#need[@]} -gt 0 ]; then
	$sudo apt-get update && DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y "${need[@]}"
fi
read -r pgver pgname _ < <(pg_lsclusters -h | head -n 1)
$sudo pg_ctlcluster "$pgver" "$pgname" start 2>/dev/null || true
$sudo su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'symphony';\""
export SYMPHONY_TEST_DATABASE="${SYMPHONY_TEST_DATABASE:-Host=127.0.0.1;Username=postgres;Password=symphony;Database=postgres}"
dotnet build Symphony.slnx
dotnet test tests/Symphony.Tests.csproj --no-build
