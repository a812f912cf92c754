// Drawing pad of SignatureInput.razor. Strokes follow pointer events (mouse, pen and touch); when a
// stroke ends the canvas is sent to the component as a PNG data URL through SignatureChanged.
const pads = new WeakMap();

export function initSignaturePad(canvas, dotNetRef, dataUrl) {
    if (!canvas || pads.has(canvas)) return;

    const context = canvas.getContext("2d");
    const pad = { dotNetRef, drawing: false, hasInk: false, last: null };

    const point = e => {
        const rect = canvas.getBoundingClientRect();
        return { x: e.clientX - rect.left, y: e.clientY - rect.top };
    };

    pad.onDown = e => {
        if (e.button !== undefined && e.button !== 0) return;
        e.preventDefault();
        canvas.setPointerCapture(e.pointerId);
        pad.drawing = true;
        pad.last = point(e);
        // A dot for a tap without movement.
        context.beginPath();
        context.arc(pad.last.x, pad.last.y, context.lineWidth / 2, 0, Math.PI * 2);
        context.fill();
        pad.hasInk = true;
    };
    pad.onMove = e => {
        if (!pad.drawing) return;
        e.preventDefault();
        const next = point(e);
        context.beginPath();
        context.moveTo(pad.last.x, pad.last.y);
        context.lineTo(next.x, next.y);
        context.stroke();
        pad.last = next;
    };
    pad.onUp = e => {
        if (!pad.drawing) return;
        pad.drawing = false;
        if (canvas.hasPointerCapture(e.pointerId)) canvas.releasePointerCapture(e.pointerId);
        pad.dotNetRef.invokeMethodAsync("SignatureChanged", canvas.toDataURL("image/png"));
    };
    // Resizing a canvas wipes it, so the drawing is kept and painted back at the new size.
    pad.onResize = () => {
        const saved = pad.hasInk ? canvas.toDataURL("image/png") : null;
        fitToElement(canvas, context);
        if (saved) drawImage(canvas, context, saved);
    };

    canvas.style.touchAction = "none";
    canvas.addEventListener("pointerdown", pad.onDown);
    canvas.addEventListener("pointermove", pad.onMove);
    canvas.addEventListener("pointerup", pad.onUp);
    canvas.addEventListener("pointercancel", pad.onUp);
    window.addEventListener("resize", pad.onResize);
    pads.set(canvas, pad);

    fitToElement(canvas, context);
    if (dataUrl) {
        drawImage(canvas, context, dataUrl);
        pad.hasInk = true;
    }
}

export function clearSignaturePad(canvas) {
    const pad = pads.get(canvas);
    if (!pad) return;
    const context = canvas.getContext("2d");
    context.save();
    context.setTransform(1, 0, 0, 1, 0, 0);
    context.clearRect(0, 0, canvas.width, canvas.height);
    context.restore();
    pad.hasInk = false;
}

export function disposeSignaturePad(canvas) {
    const pad = pads.get(canvas);
    if (!pad) return;
    canvas.removeEventListener("pointerdown", pad.onDown);
    canvas.removeEventListener("pointermove", pad.onMove);
    canvas.removeEventListener("pointerup", pad.onUp);
    canvas.removeEventListener("pointercancel", pad.onUp);
    window.removeEventListener("resize", pad.onResize);
    pads.delete(canvas);
}

// Sizes the drawing buffer to the element's CSS size times the pixel ratio, so strokes stay sharp,
// and draws in CSS pixels from then on.
function fitToElement(canvas, context) {
    const ratio = window.devicePixelRatio || 1;
    const rect = canvas.getBoundingClientRect();
    canvas.width = Math.max(1, Math.round(rect.width * ratio));
    canvas.height = Math.max(1, Math.round(rect.height * ratio));
    context.setTransform(ratio, 0, 0, ratio, 0, 0);
    const color = getComputedStyle(canvas).color || "#000";
    context.strokeStyle = color;
    context.fillStyle = color;
    context.lineWidth = 2;
    context.lineCap = "round";
    context.lineJoin = "round";
}

function drawImage(canvas, context, dataUrl) {
    const image = new Image();
    image.onload = () => {
        const rect = canvas.getBoundingClientRect();
        context.drawImage(image, 0, 0, rect.width, rect.height);
    };
    image.src = dataUrl;
}
