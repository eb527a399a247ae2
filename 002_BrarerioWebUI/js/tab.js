// TabControl: marks header index of the control clientId as current, shows its panel, hides the
// others, and keeps the choice in the hidden field for the postback.
function htabs(clientId, index) {
    var items = document.getElementById(clientId + "header").getElementsByTagName("li");
    for (var i = 0; i < items.length; i++) {
        items[i].className = i == index ? "current" : "";
        document.getElementById(clientId + "Content" + i).style.display = i == index ? "" : "none";
    }
    document.getElementById(clientId + "hidden").value = index;
}
