// Stand-in for the maker's framework (TraderX.Core): Azure AD B2C additions to MSAL's
// AuthenticationService (AuthenticationService.js of Microsoft.Authentication.WebAssembly.Msal).
// setupMsal and addExtraQueryParameters collect query parameters and a user flow (policy); the
// next sign-in or sign-out that MSAL starts sends them.

const extraQueryParameters = {};
let policy = null;

function merge(values) {
    for (const [key, value] of Object.entries(values || {})) {
        if (value === null || value === undefined || value === '') {
            delete extraQueryParameters[key];
        } else {
            extraQueryParameters[key] = String(value);
        }
    }
}

// Accepts { claims, policy } and { extraQueryParameters, policyId }.
function setupMsal(options) {
    options = options || {};
    merge(options.claims);
    merge(options.extraQueryParameters);
    policy = options.policy || options.policyId || policy;
}

function addExtraQueryParameters(values) {
    merge(values);
}

// A B2C authority ends in its user flow (".../tenant.onmicrosoft.com/B2C_1_signin"): that segment
// becomes the chosen policy. Any other authority stays as configured.
function authorityFor(service) {
    const authority = service.instance && service.instance._settings && service.instance._settings.auth
        ? service.instance._settings.auth.authority : null;
    if (!policy || !authority) {
        return null;
    }
    const url = new URL(authority);
    const segments = url.pathname.split('/').filter(s => s);
    const last = segments.length ? segments[segments.length - 1] : '';
    if (!/^b2c_1a?_/i.test(last) && !/\.b2clogin\.com$/i.test(url.hostname)) {
        return null;
    }
    if (/^b2c_1a?_/i.test(last)) {
        segments[segments.length - 1] = policy;
    } else {
        segments.push(policy);
    }
    url.pathname = '/' + segments.join('/');
    return url.toString();
}

// Adds the collected values to the request that MSAL builds from the interactive request.
function withParameters(service, context) {
    context = context || {};
    const interactive = context.interactiveRequest || { interaction: null, scopes: [] };
    const additional = { ...(interactive.additionalRequestParameters || {}) };
    if (Object.keys(extraQueryParameters).length) {
        additional.extraQueryParameters = { ...extraQueryParameters, ...(additional.extraQueryParameters || {}) };
    }
    const authority = authorityFor(service);
    if (authority && !additional.authority) {
        additional.authority = authority;
    }
    return { ...context, interactiveRequest: { ...interactive, additionalRequestParameters: additional } };
}

export function install() {
    const service = window.AuthenticationService;
    if (!service || service.__traderAzureAdB2C) {
        return;
    }
    const signIn = service.signIn;
    const signOut = service.signOut;
    service.signIn = context => signIn.call(service, withParameters(service, context));
    service.signOut = context => signOut.call(service, withParameters(service, context));
    service.setupMsal = setupMsal;
    service.addExtraQueryParameters = addExtraQueryParameters;
    service.__traderAzureAdB2C = true;
}
