// CreditCardDetailsModal's module: scrolls the modal to a field by id, and encrypts the card data
// with the payment provider's RSA public key (RSA PKCS#1 v1.5), giving the ciphertext as base64.
export function scrollToField(id) {
    const element = document.getElementById(id);
    if (element) {
        element.scrollIntoView({ behavior: 'smooth', block: 'start' });
    }
}

// The key is a PEM or base64 DER public key (SubjectPublicKeyInfo or PKCS#1 RSAPublicKey). The
// encryption is JSEncrypt's (npm package jsencrypt, loaded by index.html).
export function encrypt_data(data, key) {
    const encryptor = new JSEncrypt();
    encryptor.setPublicKey(key);
    const cipher = encryptor.encrypt(data);
    if (cipher === false) {
        throw new Error('The data could not be encrypted with the key.');
    }
    return cipher;
}
