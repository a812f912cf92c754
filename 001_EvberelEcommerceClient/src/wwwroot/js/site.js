// The global functions that the program calls through IJSRuntime by name.

// Program.SetCulture: the culture kept in the browser between visits.
window.blazorCulture = {
    get: () => window.localStorage['BlazorCulture'] || null,
    set: (value) => { window.localStorage['BlazorCulture'] = value; }
};

// EvberelHeader: closes the mobile menu after a navigation.
window.removeClassFromElement = (element, className) => {
    if (element && element.classList) {
        element.classList.remove(className);
    }
};

// GuestServicesService: opens a guest's basket for editing in another tab.
window.openInNewTab = (url) => {
    window.open(url, '_blank', 'noopener');
};
