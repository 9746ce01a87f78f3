// The app's script: the functions the client calls through IJSRuntime, and the switching of tabs, collapsible
// sections and dropdowns that the page markup asks for with data-bs-toggle.
(function () {
    'use strict';

    // Culture names kept in the browser's local storage; null when none is stored.
    window.cultureInfo = {
        get: function () { return localStorage.getItem('BlazorCulture'); },
        set: function (name) { localStorage.setItem('BlazorCulture', name); }
    };
    window.cultureUIInfo = {
        get: function () { return localStorage.getItem('BlazorUICulture'); },
        set: function (name) { localStorage.setItem('BlazorUICulture', name); }
    };
    // The time zone picked in My settings; index.html gives it to the runtime at start.
    window.timeZoneInfo = {
        get: function () { return localStorage.getItem('BlazorTimeZone'); },
        set: function (name) { localStorage.setItem('BlazorTimeZone', name); }
    };

    // Elements marked data-bs-toggle="tooltip" show their title as the browser's own tooltip.
    window.showToolTips = function () {
        document.querySelectorAll('[data-bs-toggle="tooltip"]').forEach(function (el) {
            var title = el.getAttribute('data-bs-title') || el.getAttribute('data-bs-original-title');
            if (!el.title && title) {
                el.title = title;
            }
        });
    };

    function byTarget(selector) {
        if (!selector) {
            return [];
        }
        if (selector.charAt(0) === '#') {
            var el = document.getElementById(selector.substring(1));
            return el ? [el] : [];
        }
        try {
            return Array.prototype.slice.call(document.querySelectorAll(selector));
        } catch (e) {
            return [];
        }
    }

    function showTab(button) {
        var list = button.closest('[role="tablist"], .nav');
        if (list) {
            list.querySelectorAll('[data-bs-toggle="tab"]').forEach(function (b) {
                b.classList.remove('active');
                b.setAttribute('aria-selected', 'false');
            });
        }
        button.classList.add('active');
        button.setAttribute('aria-selected', 'true');
        byTarget(button.getAttribute('data-bs-target') || button.getAttribute('href')).forEach(function (pane) {
            Array.prototype.forEach.call(pane.parentElement.children, function (p) {
                if (p.classList.contains('tab-pane')) {
                    p.classList.remove('active', 'show');
                }
            });
            pane.classList.add('active', 'show');
        });
    }

    // Shows the tab whose button has the id tabId.
    window.activaTab = function (tabId) {
        var button = document.getElementById(tabId);
        if (button) {
            showTab(button);
        }
    };

    function closeDropdowns(except) {
        document.querySelectorAll('.dropdown-menu.show').forEach(function (menu) {
            if (menu !== except) {
                menu.classList.remove('show');
            }
        });
    }

    document.addEventListener('click', function (e) {
        var toggle = e.target.closest ? e.target.closest('[data-bs-toggle]') : null;
        var kind = toggle ? toggle.getAttribute('data-bs-toggle') : null;
        if (kind !== 'dropdown') {
            closeDropdowns(null);
        }
        if (!toggle) {
            return;
        }
        if (toggle.tagName === 'A' && (kind === 'tab' || kind === 'collapse' || kind === 'dropdown')) {
            e.preventDefault();
        }
        if (kind === 'tab') {
            showTab(toggle);
        } else if (kind === 'collapse') {
            byTarget(toggle.getAttribute('data-bs-target') || toggle.getAttribute('href')).forEach(function (section) {
                var open = section.classList.toggle('show');
                toggle.setAttribute('aria-expanded', open ? 'true' : 'false');
                toggle.classList.toggle('collapsed', !open);
            });
        } else if (kind === 'dropdown') {
            var menu = toggle.parentElement ? toggle.parentElement.querySelector('.dropdown-menu') : null;
            closeDropdowns(menu);
            if (menu) {
                menu.classList.toggle('show');
                toggle.setAttribute('aria-expanded', menu.classList.contains('show') ? 'true' : 'false');
            }
        }
    });

    // Saves a file from bytes: options { byteArray, fileName, contentType } (bytes as Uint8Array or base64).
    window.downloadFromByteArray = function (options) {
        var bytes = options.byteArray || options.ByteArray;
        var fileName = options.fileName || options.FileName;
        var contentType = options.contentType || options.ContentType;
        if (typeof bytes === 'string') {
            var binary = atob(bytes);
            var array = new Uint8Array(binary.length);
            for (var i = 0; i < binary.length; i++) {
                array[i] = binary.charCodeAt(i);
            }
            bytes = array;
        }
        var url = URL.createObjectURL(new Blob([bytes], { type: contentType }));
        var link = document.createElement('a');
        link.href = url;
        link.download = fileName;
        document.body.appendChild(link);
        link.click();
        link.remove();
        setTimeout(function () { URL.revokeObjectURL(url); }, 1000);
    };

    window.focusElement = function (id) {
        var el = document.getElementById(id);
        if (el) {
            el.focus();
        }
    };

    window.getWindowDimensions = function () {
        return { width: window.innerWidth, height: window.innerHeight };
    };

    // Puts a value into an input and raises its input and change events, so bound components see it.
    window.updateElementValue = function (elementId, value) {
        var el = document.getElementById(elementId);
        if (el) {
            el.value = value == null ? '' : value;
            el.dispatchEvent(new Event('input', { bubbles: true }));
            el.dispatchEvent(new Event('change', { bubbles: true }));
        }
    };

    function copyWithSelection(text) {
        var area = document.createElement('textarea');
        area.value = text;
        area.style.position = 'fixed';
        area.style.opacity = '0';
        document.body.appendChild(area);
        area.select();
        document.execCommand('copy');
        area.remove();
    }

    window.copyToClipboard = function (text) {
        if (navigator.clipboard && window.isSecureContext) {
            return navigator.clipboard.writeText(text).catch(function () { copyWithSelection(text); });
        }
        copyWithSelection(text);
    };

    // Nothing is loaded from outside this machine: a stylesheet link to another host that page markup brings in
    // (the remote-support page's) stays in the page but is not loaded.
    function keepLocal(node) {
        if (node && node.nodeType === 1) {
            var links = node.tagName === 'LINK' ? [node] : node.querySelectorAll('link[rel="stylesheet"]');
            Array.prototype.forEach.call(links, function (link) {
                if (link.rel === 'stylesheet' && new URL(link.href, document.baseURI).origin !== location.origin) {
                    link.rel = 'not-loaded-stylesheet';
                }
            });
        }
    }
    ['appendChild', 'insertBefore'].forEach(function (name) {
        var original = Node.prototype[name];
        Node.prototype[name] = function (node) {
            keepLocal(node);
            return original.apply(this, arguments);
        };
    });

    // Stand-in for the two jQuery calls the remote-support page's own script makes, $(document).ready(fn) and
    // $(selector).ISLOnlineJoin(options): the options (the vendor's server) are not used; the join box below is shown.
    if (!window.$) {
        window.$ = function () {
            return {
                ready: function (fn) {
                    if (document.readyState === 'loading') {
                        document.addEventListener('DOMContentLoaded', fn);
                    } else {
                        fn();
                    }
                },
                ISLOnlineJoin: function () {
                    window.initializeISLOnlineJoin();
                }
            };
        };
    }

    // Stand-in for the remote-support vendor's join box: no outside script or style is loaded. A plain box in
    // #isl-connectbox takes the session code the supporter gave; joining is answered here, from the code typed:
    // nothing connects to another machine.
    window.initializeISLOnlineJoin = function () {
        var box = document.getElementById('isl-connectbox');
        if (!box || box.querySelector('.isl-join')) {
            return;
        }
        box.innerHTML =
            '<form class="isl-join">' +
            '<label for="isl-session-code">Session code</label> ' +
            '<input id="isl-session-code" class="form-control" autocomplete="off" inputmode="numeric" /> ' +
            '<button type="submit" class="btn btn-primary">Join</button>' +
            '<p class="isl-join-answer" role="status"></p>' +
            '</form>';
        var form = box.querySelector('form');
        form.addEventListener('submit', function (e) {
            e.preventDefault();
            var code = form.querySelector('input').value.replace(/[\s-]/g, '');
            var answer = form.querySelector('.isl-join-answer');
            if (!/^[0-9]{6,12}$/.test(code)) {
                answer.textContent = 'A session code is 6 to 12 digits.';
                return;
            }
            answer.textContent = 'Joined session ' + code.replace(/(\d{3})(?=\d)/g, '$1 ') +
                ' (stand-in: no screen is shared).';
        });
    };
})();
