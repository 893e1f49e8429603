#!/bin/sh
# Stand-in for the hosting panel's utilities client.exe, domain.exe and mail.exe, which are links
# to this script; not the panel. It takes its kind from the name it was called by and keeps one
# record per client login, domain name or mail address, a text file of the options it was given
# ("-option value" a line), under the folder that PLESK_DATA names.
kind=$(basename "$0" .exe)
dir="${PLESK_DATA:-${TMPDIR:-/tmp}/plesk}/$kind"
mkdir -p "$dir" || exit 1

refuse()
{
    echo "$kind: $*" >&2
    exit 1
}

# Sets option $1 to the value $2 in the record
set_option()
{
    awk -v option="$1" '$1 != option' "$record" > "$record.new"
    echo "$1 $2" >> "$record.new"
    mv "$record.new" "$record"
}

[ $# -ge 2 ] || refuse "usage: $kind.exe -c|-u|--rename|--on|--off|-r|-i NAME [-option value]..."
action=$1
name=$2
record="$dir/$name"
shift 2
case "$action" in
    -c)
        [ -e "$record" ] && refuse "$name exists already"
        : > "$record" ;;
    -u|--rename|--on|--off|-r|-i)
        [ -f "$record" ] || refuse "$name does not exist" ;;
    *)
        refuse "unknown action $action" ;;
esac
case "$action" in
    -r)
        rm "$record"
        echo "SUCCESS: $kind $name removed"
        exit 0 ;;
    -i)
        echo "SUCCESS: $kind $name"
        cat "$record"
        exit 0 ;;
    --on)
        set_option status enabled ;;
    --off)
        set_option status disabled ;;
esac
while [ $# -ge 2 ]; do
    case "$1" in
        -new_name|-new)
            new=$2
            [ "$1" = -new ] && new="$2@${name#*@}"
            [ -e "$dir/$new" ] && refuse "$new exists already"
            mv "$record" "$dir/$new"
            name=$new
            record="$dir/$new" ;;
        *)
            set_option "$1" "$2" ;;
    esac
    shift 2
done
echo "SUCCESS: $kind $name ($action)"
