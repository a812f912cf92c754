// Stand-in for the Toolbelt.Blazor.HeadElement package: meta tags in document.head.

function find(attribute, key) {
    return Array.from(document.head.querySelectorAll(`meta[${attribute}]`))
        .find(meta => meta.getAttribute(attribute) === key) || null;
}

// Returns the content the tag had, or null when the tag is new.
export function setMeta(attribute, key, content) {
    let meta = find(attribute, key);
    const previous = meta ? meta.getAttribute('content') : null;
    if (!meta) {
        meta = document.createElement('meta');
        meta.setAttribute(attribute, key);
        document.head.appendChild(meta);
    }
    meta.setAttribute('content', content);
    return previous;
}

export function restoreMeta(attribute, key, previous) {
    const meta = find(attribute, key);
    if (!meta) {
        return;
    }
    if (previous === null || previous === undefined) {
        meta.remove();
    } else {
        meta.setAttribute('content', previous);
    }
}
