# Serves a web root on this machine's loopback address: nginx in front of fastcgi-mono-server4.
# Usage (sourced): host_site name web-root port fastcgi-port
host_site() {
    local name=$1 root=$2 port=$3 fastcgi=$4
    local run=/tmp/belveren-$name
    mkdir -p $run $root/log
    # Stop what an earlier start left running.
    [ -f $run/fastcgi.pid ] && kill $(cat $run/fastcgi.pid) 2>/dev/null || true
    [ -f $run/nginx.pid ] && kill $(cat $run/nginx.pid) 2>/dev/null || true
    sleep 1
    cat > $run/nginx.conf <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    include /etc/nginx/mime.types;
    access_log $run/nginx-access.log;
    client_body_temp_path $run;
    fastcgi_temp_path $run;
    server {
        listen $WEB_HOST:$port;
        root $root;
        index Default.htm;
        location / {
            fastcgi_pass 127.0.0.1:$fastcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
    LANG=en_US.UTF-8 nohup fastcgi-mono-server4 /applications=/:$root /socket=tcp:127.0.0.1:$fastcgi \
        > $run/fastcgi.log 2>&1 &
    echo $! > $run/fastcgi.pid
    nginx -c $run/nginx.conf
    # Wait until the first page answers (ASP.NET compiles it on the first request).
    for i in $(seq 1 60); do
        curl -sf -o /dev/null "http://$WEB_HOST:$port/Login.aspx" && break
        sleep 1
    done
}

# Installs a product through the example installer host, as the native installer does, when its database has no
# tables yet. Usage (sourced): install_if_empty wto|resourcing web-root database schema-file installer-choice
install_if_empty() {
    local connection="Host=$DB_HOST;Port=$DB_PORT;Username=$DB_USER;Password=$DB_PASSWORD;Database=$3"
    local tables
    tables=$(PGPASSWORD=$DB_PASSWORD psql -h $DB_HOST -U $DB_USER -d $3 -tAc "SELECT count(*) FROM information_schema.tables WHERE table_schema = 'public'")
    if [ "$tables" = 0 ]; then
        LANG=en_US.UTF-8 mono tools/InstallerHost/bin/Debug/InstallerHost.exe $1 $2 $4 PostgreSQL "$connection" $5
    fi
}
