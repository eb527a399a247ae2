// AspNetPager, PageDataList and PageRepeater: the page number box. startUrlString and
// endUrlString are registered by the pager when it pages by URL.
function pr_keydown(e, btnId) {
    e = e || window.event;
    if (e.keyCode == 13) {
        // Enter goes to the page instead of submitting the form.
        if (e.preventDefault) e.preventDefault();
        e.returnValue = false;
        document.getElementById(btnId).click();
    }
}

function pr_checkInput(inputId, pageCount) {
    var value = document.getElementById(inputId).value;
    if (/^\d+$/.test(value) && value >= 1 && value <= pageCount) {
        return true;
    }
    alert("请输入1到" + pageCount + "之间的页码");
    return false;
}

function pr_goToPage(inputId) {
    location.href = startUrlString + document.getElementById(inputId).value + endUrlString;
}
