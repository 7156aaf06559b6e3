#!/usr/bin/env bash
# The start: installs what is missing, builds, starts MariaDB (with db/schema.sql), the SQL Server stand-in,
# fastcgi-mono-server4 and nginx, all on 127.0.0.1, and prints the page's URL. "bash run.sh test" then runs the tests.
set -e
cd "$(dirname "$0")"
here=$PWD
if ! type -P mono fastcgi-mono-server4 nginx mariadbd curl >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx-light mariadb-server curl
fi
dotnet build src
dotnet build stubs/SqlServer

service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS lims; CREATE USER IF NOT EXISTS lims@'%' IDENTIFIED BY 'lims'; GRANT ALL ON lims.* TO lims@'%';"
mariadb lims < db/schema.sql

mkdir -p .run
pkill -f "SqlServer.dll|fastcgi-mono-server4|\.run/nginx.conf" || true
sleep 1
setsid dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll > .run/sqlserver.log 2>&1 &
setsid fastcgi-mono-server4 /applications=/:"$here/src" /socket=tcp:127.0.0.1:9000 > .run/fastcgi.log 2>&1 &
cat > .run/nginx.conf <<CONF
events {}
pid $here/.run/nginx.pid;
http {
    server {
        listen 127.0.0.1:8080;
        root $here/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c "$here/.run/nginx.conf"
url=http://127.0.0.1:8080/frmEditChallamDetails.aspx
for i in $(seq 60); do curl -sf -o /dev/null "$url" && break; sleep 2; done
echo "The page: $url?ChallanID=N"
if [ "$1" = test ]; then
    dotnet test tests
fi
