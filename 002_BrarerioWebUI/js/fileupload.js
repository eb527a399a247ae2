// UploadControl: several files chosen one at a time. Each chosen file input is kept, hidden, in
// the element fileElementId (Folder) under the name FileName, so it is posted with the form, and
// a fresh input takes its place.
function FileUpload(formId, fileElementId, options) {
    this.Form = hgetid(formId);
    this.Folder = hgetid(fileElementId);
    this.Files = [];
    this.Limit = options.Limit;
    this.ExtIn = options.ExtIn || [];
    this.ExtOut = options.ExtOut || [];
    this.FileName = options.FileName;
    var none = function () { };
    this.onIniFile = options.onIniFile || none;
    this.onEmpty = options.onEmpty || none;
    this.onLimite = options.onLimite || none;
    this.onSame = options.onSame || none;
    this.onNotExtIn = options.onNotExtIn || none;
    this.onExtOut = options.onExtOut || none;
    this.onFail = options.onFail || none;
    this.onIni = options.onIni || none;
    this.Ini();
}

FileUpload.prototype.Ini = function () {
    var oThis = this, inputs = [];
    Each(this.Folder.getElementsByTagName("input"), function (o) { inputs.push(o); });
    Each(inputs, function (o) { oThis.onIniFile(o); });
    var file = document.createElement("input");
    file.type = "file";
    file.onchange = function () { oThis.Check(file); };
    this.Folder.appendChild(file);
    this.onIni();
};

FileUpload.prototype.Check = function (file) {
    var value = file.value, ext = value.substring(value.lastIndexOf(".") + 1).toLowerCase(), same = false;
    Each(this.Files, function (o) { same = same || o.value == value; });
    var lower = function (list) { var l = []; Each(list, function (o) { l.push(o.toLowerCase()); }); return l; };
    if (!value) {
        this.onEmpty();
    } else if (this.Files.length >= this.Limit) {
        this.onLimite();
    } else if (same) {
        this.onSame();
    } else if (this.ExtIn.length && lower(this.ExtIn).indexOf(ext) < 0) {
        this.onNotExtIn();
    } else if (lower(this.ExtOut).indexOf(ext) >= 0) {
        this.onExtOut();
    } else {
        file.name = this.FileName;
        this.Files.push(file);
        this.Ini();
        return;
    }
    this.onFail(file);
    this.Ini();
};

FileUpload.prototype.Delete = function (file) {
    var files = [];
    Each(this.Files, function (o) { if (o != file) files.push(o); });
    this.Files = files;
    this.Folder.removeChild(file);
    this.onIni();
};

FileUpload.prototype.Clear = function () {
    var oThis = this;
    Each(this.Files, function (o) { oThis.Folder.removeChild(o); });
    this.Files = [];
    this.onIni();
};

function Each(list, fn) {
    for (var i = 0; i < list.length; i++) {
        fn(list[i], i);
    }
}

// Fills the tbody tbodyId with one row for each array of cells, each cell markup or an element.
function AddList(rows, tbodyId) {
    var tbody = hgetid(tbodyId);
    while (tbody.rows.length) tbody.deleteRow(0);
    Each(rows, function (cells) {
        var tr = tbody.insertRow(-1);
        Each(cells, function (cell) {
            var td = tr.insertCell(-1);
            if (typeof cell == "string") td.innerHTML = cell; else td.appendChild(cell);
        });
    });
}

function hgetid(id) {
    return document.getElementById(id);
}
