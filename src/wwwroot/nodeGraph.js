// Action graph editor: links between nodes (leader-line), node dragging (jQuery UI) and the
// trailing link that follows the cursor while a new connection or item is dragged.
// Markup contract (NodeGraphComponent): each node is <div class="graph-node" id="{nodeId}">;
// its input port has id "{nodeId}-in"; each output port has class "graph-port-out", the id
// "{nodeId}-{mode}" and data-target="{targetNodeId}" when it is linked. The canvas is
// .graph-main-inner, and #movingDiv is the cursor anchor of the trailing link.
(function () {
    "use strict";

    var lines = [];
    var trailing = null;
    var followCursor = null;

    function lineColor(port) {
        if (port.classList.contains("graph-port-out-second")) return "#d9534f";
        if (port.classList.contains("graph-port-out-third")) return "#f0ad4e";
        return "#3c8dbc";
    }

    function removeLines() {
        lines.forEach(function (line) {
            try { line.remove(); } catch (e) { /* already removed with its element */ }
        });
        lines = [];
    }

    function redrawLines() {
        removeLines();
        if (typeof LeaderLine === "undefined") return;
        document.querySelectorAll(".graph-port-out[data-target]").forEach(function (port) {
            var targetId = port.getAttribute("data-target");
            if (!targetId) return;
            var target = document.getElementById(targetId + "-in") || document.getElementById(targetId);
            if (!target || !document.body.contains(port)) return;
            lines.push(new LeaderLine(port, target, {
                color: lineColor(port),
                size: 2,
                path: "fluid",
                startSocket: "bottom",
                endSocket: "top",
                endPlug: "arrow2"
            }));
        });
    }

    function positionLines() {
        lines.forEach(function (line) {
            try { line.position(); } catch (e) { /* element left the page */ }
        });
        if (trailing) {
            try { trailing.position(); } catch (e) { /* ignore */ }
        }
    }

    // Makes every node draggable inside the canvas; the links follow while it moves. The node's
    // new place is written to its style, which NodeGraphComponent reads back on mouse-up.
    function initDrag() {
        if (typeof jQuery === "undefined" || !jQuery.fn.draggable) {
            redrawLines();
            return;
        }
        jQuery(".graph-node").each(function () {
            var node = jQuery(this);
            if (node.data("ui-draggable")) {
                node.draggable("destroy");
            }
            node.draggable({
                handle: ".graph-node-header",
                containment: ".graph-main-inner",
                scroll: true,
                drag: positionLines,
                stop: positionLines
            });
        });
        jQuery(".graph-main-frame").off("scroll.nodeGraph").on("scroll.nodeGraph", positionLines);
        jQuery(window).off("resize.nodeGraph").on("resize.nodeGraph", positionLines);
        redrawLines();
    }

    // The style position of a node, for saving after a drag.
    function getNodePosition(id) {
        var element = document.getElementById(id);
        if (!element) return null;
        return { top: element.style.top || "0px", left: element.style.left || "0px" };
    }

    // Draws a link from the port (or node) that a drag started from to the cursor.
    function SetTrailingPoint(id, mode) {
        RemoveTrailingPoint();
        if (typeof LeaderLine === "undefined") return;
        var suffix = { Output: "-out", OutputSecond: "-out-second", OutputThird: "-out-third", Input: "-in" }[mode];
        var start = (suffix && document.getElementById(id + suffix)) || document.getElementById(id);
        var anchor = document.getElementById("movingDiv");
        if (!start || !anchor) return;
        anchor.style.position = "fixed";
        followCursor = function (e) {
            if (!e.clientX && !e.clientY) return;
            anchor.style.left = e.clientX + "px";
            anchor.style.top = e.clientY + "px";
            if (trailing) trailing.position();
        };
        document.addEventListener("dragover", followCursor);
        document.addEventListener("mousemove", followCursor);
        trailing = new LeaderLine(start, anchor, { color: "#999", size: 2, dash: { animation: true }, path: "fluid", endPlug: "arrow2" });
    }

    function RemoveTrailingPoint() {
        if (followCursor) {
            document.removeEventListener("dragover", followCursor);
            document.removeEventListener("mousemove", followCursor);
            followCursor = null;
        }
        if (trailing) {
            try { trailing.remove(); } catch (e) { /* ignore */ }
            trailing = null;
        }
    }

    window.initDrag = initDrag;
    window.redrawLines = redrawLines;
    window.removeLines = removeLines;
    window.getNodePosition = getNodePosition;
    window.SetTrailingPoint = SetTrailingPoint;
    window.RemoveTrailingPoint = RemoveTrailingPoint;
})();
