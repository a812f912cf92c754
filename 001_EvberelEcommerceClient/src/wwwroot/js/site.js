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

// ProfilePictureModal: the camera's picture, a frame taken from it, and the crop of a picture.
let profileCamera = null;

window.startVideo = async (videoId) => {
    try {
        profileCamera = await navigator.mediaDevices.getUserMedia({ video: true });
        const video = document.getElementById(videoId);
        video.srcObject = profileCamera;
        await video.play();
    } catch {
        // No camera, or access refused: getFrame then answers false.
        profileCamera = null;
    }
};

window.stopVideo = () => {
    profileCamera?.getTracks().forEach(track => track.stop());
    profileCamera = null;
};

// Hands the current frame to ProcessImage as a JPEG data URL; false when there is none.
window.getFrame = (videoId, canvasId, dotNetReference) => {
    const video = document.getElementById(videoId);
    const canvas = document.getElementById(canvasId);
    if (!profileCamera || !video || !canvas || !video.videoWidth) {
        return false;
    }
    canvas.width = video.videoWidth;
    canvas.height = video.videoHeight;
    canvas.getContext('2d').drawImage(video, 0, 0, canvas.width, canvas.height);
    dotNetReference.invokeMethodAsync('ProcessImage', canvas.toDataURL('image/jpeg'));
    return true;
};

// Loads Croppie (lib/croppie, from npm) once.
let croppieLoaded = null;
window.includeCroppie = () => croppieLoaded ??= new Promise((resolve, reject) => {
    const css = document.createElement('link');
    css.rel = 'stylesheet';
    css.href = 'lib/croppie/croppie.css';
    document.head.appendChild(css);
    const script = document.createElement('script');
    script.src = 'lib/croppie/croppie.min.js';
    script.onload = () => resolve();
    script.onerror = () => { croppieLoaded = null; reject(new Error('Croppie did not load.')); };
    document.head.appendChild(script);
});

// Crops the image in a circle; the save button hands the crop to SaveFrame, the discard button drops it.
window.initCroppie = (imageId, saveButtonId, discardButtonId, dotNetReference) => {
    const cropper = new Croppie(document.getElementById(imageId), {
        viewport: { width: 240, height: 240, type: 'circle' },
        boundary: { width: 300, height: 300 }
    });
    document.getElementById(saveButtonId).addEventListener('click', async () => {
        const dataUrl = await cropper.result({ type: 'base64', size: 'original', format: 'jpeg' });
        cropper.destroy();
        dotNetReference.invokeMethodAsync('SaveFrame', dataUrl);
    }, { once: true });
    document.getElementById(discardButtonId).addEventListener('click', () => cropper.destroy(), { once: true });
};
