// Draws the line chart of PersonalStatistics with Chart.js (lib/chart.js, from the npm package):
// createEvberelChart(canvasId, json), where json is a ChartInfo { Labels: [string], Values: [number], Color: string, Label: string }.
window.createEvberelChart = function (canvasId, json) {
    const canvas = document.getElementById(canvasId);
    if (!canvas) return;
    const info = JSON.parse(json);
    const color = info.Color || '#24B5E9';

    // One chart per canvas: a new period, resort or view replaces the one drawn before.
    Chart.getChart(canvas)?.destroy();
    new Chart(canvas, {
        type: 'line',
        data: {
            labels: info.Labels || [],
            datasets: [{ label: info.Label || '', data: info.Values || [], borderColor: color, backgroundColor: color }]
        },
        options: {
            plugins: { legend: { display: false } },
            scales: { y: { beginAtZero: true, title: { display: true, text: info.Label || '' } } }
        }
    });
};
