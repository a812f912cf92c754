// Draws the line chart of PersonalStatistics on a canvas: createEvberelChart(canvasId, json), where
// json is a ChartInfo { Labels: [string], Values: [number], Color: string, Label: string }.
window.createEvberelChart = function (canvasId, json) {
    const canvas = document.getElementById(canvasId);
    if (!canvas) return;
    const info = JSON.parse(json);
    const labels = info.Labels || [];
    const values = info.Values || [];

    // The canvas may still be hidden while the page loads, so its size comes from its container.
    const box = canvas.parentElement || canvas;
    const width = box.clientWidth || 600;
    const height = box.clientHeight || 300;
    const ratio = window.devicePixelRatio || 1;
    canvas.width = width * ratio;
    canvas.height = height * ratio;
    canvas.style.width = width + 'px';
    canvas.style.height = height + 'px';

    const ctx = canvas.getContext('2d');
    ctx.setTransform(ratio, 0, 0, ratio, 0, 0);
    ctx.clearRect(0, 0, width, height);
    if (values.length === 0) return;

    const left = 60, right = 16, top = 24, bottom = 40;
    const plotWidth = width - left - right;
    const plotHeight = height - top - bottom;
    const max = Math.max(...values, 1);
    const x = i => left + (values.length === 1 ? plotWidth / 2 : i * plotWidth / (values.length - 1));
    const y = v => top + plotHeight - v * plotHeight / max;

    ctx.font = '12px sans-serif';
    ctx.fillStyle = '#666';
    ctx.strokeStyle = '#ddd';
    ctx.lineWidth = 1;

    // Four horizontal grid lines with their values, and the unit above the values axis.
    ctx.textAlign = 'right';
    ctx.textBaseline = 'middle';
    for (let step = 0; step <= 4; step++) {
        const value = Math.round(max * step / 4);
        ctx.beginPath();
        ctx.moveTo(left, y(value));
        ctx.lineTo(width - right, y(value));
        ctx.stroke();
        ctx.fillText(value.toLocaleString(), left - 6, y(value));
    }
    ctx.textAlign = 'left';
    ctx.textBaseline = 'bottom';
    ctx.fillText(info.Label || '', 4, top - 8);

    // Date labels, thinned out so they do not overlap.
    ctx.textAlign = 'center';
    ctx.textBaseline = 'top';
    const every = Math.max(1, Math.ceil(labels.length / Math.max(1, Math.floor(plotWidth / 60))));
    labels.forEach((label, i) => {
        if (i % every === 0) ctx.fillText(label, x(i), height - bottom + 8);
    });

    ctx.strokeStyle = info.Color || '#24B5E9';
    ctx.fillStyle = info.Color || '#24B5E9';
    ctx.lineWidth = 2;
    ctx.beginPath();
    values.forEach((v, i) => (i === 0 ? ctx.moveTo(x(i), y(v)) : ctx.lineTo(x(i), y(v))));
    ctx.stroke();
    values.forEach((v, i) => {
        ctx.beginPath();
        ctx.arc(x(i), y(v), 3, 0, 2 * Math.PI);
        ctx.fill();
    });
};
