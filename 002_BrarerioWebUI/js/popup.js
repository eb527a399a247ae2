// PopupControl: shows the dl id as a dialog, centred when Center, over an overlay of
// OverLay.Color and OverLay.Opacity (0 to 100) when Over; it is dragged by its head "<id>head"
// unless Drag.Lock.
function LightBox(id) {
    var o = this;
    this.Box = document.getElementById(id);
    this.Center = true;
    this.Over = true;
    this.OverLay = { Opacity: 50, Color: "#000" };
    this.Drag = { Lock: false };
    document.getElementById(id + "head").onmousedown = function (e) {
        e = e || window.event;
        if (o.Drag.Lock) return;
        var x = e.clientX - o.Box.offsetLeft, y = e.clientY - o.Box.offsetTop;
        document.onmousemove = function (e) {
            e = e || window.event;
            o.Box.style.left = (e.clientX - x) + "px";
            o.Box.style.top = (e.clientY - y) + "px";
            return false;
        };
        document.onmouseup = function () {
            document.onmousemove = document.onmouseup = null;
        };
        return false;
    };
}

LightBox.prototype.Show = function () {
    var box = this.Box;
    if (this.Over) {
        if (!this.Layer) {
            this.Layer = document.createElement("div");
            this.Layer.style.cssText = "position:fixed;left:0;top:0;width:100%;height:100%;z-index:1000";
            document.body.appendChild(this.Layer);
        }
        this.Layer.style.background = this.OverLay.Color;
        this.Layer.style.opacity = this.OverLay.Opacity / 100;
        this.Layer.style.display = "block";
    }
    box.style.display = "block";
    if (this.Center) {
        box.style.left = (document.documentElement.clientWidth - box.offsetWidth) / 2 + "px";
        box.style.top = (document.documentElement.clientHeight - box.offsetHeight) / 2 + "px";
    }
};

LightBox.prototype.Close = function () {
    this.Box.style.display = "none";
    if (this.Layer) this.Layer.style.display = "none";
};
