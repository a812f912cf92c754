// BillingAddressCard's module: brings the billing address form (its anchor "#billing-address-form")
// into view when the address fails validation.
export function ScrollElementIntoView() {
    const element = document.getElementById('billing-address-form');
    if (element) {
        element.scrollIntoView({ behavior: 'smooth', block: 'start' });
    }
}
