// jQuery UI datepicker for JQDatePicker.razor. When the page has no jQuery UI the field stays a
// plain text box and the component handles typed dates itself. A picked date is sent back as
// yyyy-MM-dd through DateSelected, since the picker's own change event does not reach Blazor.
function datepickerAvailable() {
    return !!(window.jQuery && window.jQuery.fn && window.jQuery.fn.datepicker);
}

function parseIso(value) {
    if (!value) return null;
    const [year, month, day] = value.split("-").map(Number);
    return new Date(year, month - 1, day);
}

function toIso(date) {
    const pad = n => String(n).padStart(2, "0");
    return `${date.getFullYear()}-${pad(date.getMonth() + 1)}-${pad(date.getDate())}`;
}

export function attachDatePicker(input, dotNetRef, options) {
    if (!input || !datepickerAvailable()) return;
    const $input = window.jQuery(input);

    const settings = {
        dateFormat: options.dateFormat,
        minDate: parseIso(options.minDate),
        maxDate: parseIso(options.maxDate),
        firstDay: options.firstDay,
        monthNames: options.monthNames,
        monthNamesShort: options.monthNamesShort,
        dayNames: options.dayNames,
        dayNamesShort: options.dayNamesShort,
        dayNamesMin: options.dayNamesMin,
        // A disabled or read-only field keeps the picker closed.
        beforeShow: () => (options.locked || input.disabled || input.readOnly) ? false : {},
        onSelect: () => {
            const date = $input.datepicker("getDate");
            if (date) dotNetRef.invokeMethodAsync("DateSelected", toIso(date));
        }
    };

    if ($input.hasClass("hasDatepicker")) {
        $input.datepicker("option", settings);
    } else {
        $input.datepicker(settings);
    }
}

export function detachDatePicker(input) {
    if (!input || !datepickerAvailable()) return;
    const $input = window.jQuery(input);
    if ($input.hasClass("hasDatepicker")) $input.datepicker("destroy");
}
