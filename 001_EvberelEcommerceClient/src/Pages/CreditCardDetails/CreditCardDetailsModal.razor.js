// CreditCardDetailsModal's module: scrolls the modal to a field by id, and encrypts the card data
// with the payment provider's RSA public key (RSA PKCS#1 v1.5), giving the ciphertext as base64.
export function scrollToField(id) {
    const element = document.getElementById(id);
    if (element) {
        element.scrollIntoView({ behavior: 'smooth', block: 'start' });
    }
}

// The key is a PEM or base64 DER public key (SubjectPublicKeyInfo or PKCS#1 RSAPublicKey), or a
// .NET <RSAKeyValue> XML key.
export function encrypt_data(data, key) {
    const { modulus, exponent } = readPublicKey(key);
    const size = Math.ceil(modulus.toString(16).length / 2);
    const message = new TextEncoder().encode(data);
    if (message.length > size - 11) {
        throw new Error('The data is too long for the key.');
    }
    // 0x00 0x02, at least eight random non-zero bytes, 0x00, then the message.
    const block = new Uint8Array(size);
    block[1] = 2;
    fillNonZeroRandom(block.subarray(2, size - message.length - 1));
    block.set(message, size - message.length);
    const cipher = modPow(toBigInt(block), exponent, modulus);
    return toBase64(toBytes(cipher, size));
}

function readPublicKey(key) {
    const text = (key || '').trim();
    if (text.startsWith('<')) {
        const part = name => {
            const match = text.match(new RegExp(`<${name}>([^<]*)</${name}>`));
            if (!match) {
                throw new Error(`The key has no ${name}.`);
            }
            return toBigInt(fromBase64(match[1]));
        };
        return { modulus: part('Modulus'), exponent: part('Exponent') };
    }

    const der = fromBase64(text.replace(/-----[^-]+-----/g, ''));
    let outer = readTlv(der, 0);
    let first = readTlv(der, outer.start);
    if (first.tag === 0x30) {
        // SubjectPublicKeyInfo: the algorithm, then a bit string (after its unused-bits byte)
        // holding the RSAPublicKey.
        const bits = readTlv(der, first.end);
        outer = readTlv(der, bits.start + 1);
        first = readTlv(der, outer.start);
    }
    const second = readTlv(der, first.end);
    if (first.tag !== 0x02 || second.tag !== 0x02) {
        throw new Error('The key is not an RSA public key.');
    }
    return {
        modulus: toBigInt(der.subarray(first.start, first.end)),
        exponent: toBigInt(der.subarray(second.start, second.end))
    };
}

// One DER element at offset: its tag and where its content starts and ends.
function readTlv(der, offset) {
    const tag = der[offset];
    let length = der[offset + 1];
    let start = offset + 2;
    if (length & 0x80) {
        const count = length & 0x7f;
        length = 0;
        for (let i = 0; i < count; i++) {
            length = length * 256 + der[start + i];
        }
        start += count;
    }
    if (tag === undefined || start + length > der.length) {
        throw new Error('The key is not valid DER.');
    }
    return { tag, start, end: start + length };
}

function fillNonZeroRandom(bytes) {
    crypto.getRandomValues(bytes);
    for (let i = 0; i < bytes.length; i++) {
        while (bytes[i] === 0) {
            bytes[i] = crypto.getRandomValues(new Uint8Array(1))[0];
        }
    }
}

function modPow(base, exponent, modulus) {
    let result = 1n;
    base %= modulus;
    while (exponent > 0n) {
        if (exponent & 1n) {
            result = result * base % modulus;
        }
        base = base * base % modulus;
        exponent >>= 1n;
    }
    return result;
}

function toBigInt(bytes) {
    let hex = '';
    for (const b of bytes) {
        hex += b.toString(16).padStart(2, '0');
    }
    return hex ? BigInt('0x' + hex) : 0n;
}

function toBytes(value, size) {
    const hex = value.toString(16).padStart(size * 2, '0');
    const bytes = new Uint8Array(size);
    for (let i = 0; i < size; i++) {
        bytes[i] = parseInt(hex.substr(i * 2, 2), 16);
    }
    return bytes;
}

function fromBase64(text) {
    const binary = atob(text.replace(/\s+/g, ''));
    const bytes = new Uint8Array(binary.length);
    for (let i = 0; i < binary.length; i++) {
        bytes[i] = binary.charCodeAt(i);
    }
    return bytes;
}

function toBase64(bytes) {
    let binary = '';
    for (const b of bytes) {
        binary += String.fromCharCode(b);
    }
    return btoa(binary);
}
