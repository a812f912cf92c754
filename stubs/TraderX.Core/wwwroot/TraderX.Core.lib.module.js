// Stand-in for the maker's framework (TraderX.Core): Blazor library initializer; installs the Azure
// AD B2C additions to MSAL's AuthenticationService before the app's first render calls them.
import { install } from './azureAdB2C.js';

export function beforeStart() {
    install();
}

export function beforeWebAssemblyStart() {
    install();
}
