// Stand-in grid helpers: file download and printing of a grid's table.
export function download(fileName, contentType, bytes) {
    const url = URL.createObjectURL(new Blob([bytes], { type: contentType }));
    const link = document.createElement('a');
    link.href = url;
    link.download = fileName;
    document.body.appendChild(link);
    link.click();
    link.remove();
    setTimeout(() => URL.revokeObjectURL(url), 1000);
}

export function printElement(id) {
    const element = document.getElementById(id);
    const table = element ? element.querySelector('table') : null;
    const win = window.open('', '_blank');
    if (!win || !table) {
        return;
    }
    win.document.write('<html><head><title>' + document.title + '</title></head><body>' + table.outerHTML + '</body></html>');
    win.document.close();
    win.focus();
    win.print();
    win.close();
}
