// MarqueeControl: scrolls the content of the box id in a loop. direction: 0 top, 1 bottom,
// 2 left, 3 right; step: pixels a tick. Width and Height (pixels) size the box, Timer is the ms
// of a tick, DelayTime the pause after each ScrollStep pixels (0 none), WaitTime the wait before
// starting; ScrollStep -1 turns the mouse control off, otherwise the mouse over the box pauses it.
function Marquee(id, direction, step) {
    this.Box = document.getElementById(id);
    this.Direction = direction;
    this.Step = step;
    this.Width = 0;
    this.Height = 0;
    this.Timer = 50;
    this.DelayTime = 0;
    this.WaitTime = 0;
    this.ScrollStep = 50;
}

Marquee.prototype.Start = function () {
    var o = this, box = this.Box, vertical = this.Direction < 2, forward = this.Direction % 2 == 0;
    if (this.Width) box.style.width = this.Width + "px";
    if (this.Height) box.style.height = this.Height + "px";
    box.style.overflow = "hidden";
    // Two copies of the content, each at least the size of the box, so the loop has no gap.
    var copy = vertical
        ? "<div style='min-height:" + box.clientHeight + "px'>" + box.innerHTML + "</div>"
        : "<span style='display:inline-block;min-width:" + box.clientWidth + "px'>" + box.innerHTML + "</span>";
    box.innerHTML = (vertical ? "<div>" : "<div style='white-space:nowrap'>") + copy + copy + "</div>";
    var first = box.firstChild.firstChild, moved = 0, paused = false;
    if (this.ScrollStep != -1) {
        box.onmouseover = function () { paused = true; };
        box.onmouseout = function () { paused = false; };
    }
    function tick() {
        var wait = o.Timer;
        if (!paused) {
            var size = vertical ? first.offsetHeight : first.offsetWidth;
            var pos = (vertical ? box.scrollTop : box.scrollLeft) + (forward ? o.Step : -o.Step);
            if (pos >= size) pos -= size;
            if (pos < 0) pos += size;
            if (vertical) box.scrollTop = pos; else box.scrollLeft = pos;
            moved += o.Step;
            if (o.DelayTime > 0 && moved >= o.ScrollStep) {
                moved = 0;
                wait = o.DelayTime;
            }
        }
        setTimeout(tick, wait);
    }
    setTimeout(tick, this.WaitTime);
};
