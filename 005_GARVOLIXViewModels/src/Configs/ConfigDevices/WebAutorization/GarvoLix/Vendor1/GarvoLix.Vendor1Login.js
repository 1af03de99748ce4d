// Login script of the devices' web pages. DahuaWebAuthorizeStrategy injects it into the loaded page
// and calls login(user, password); the build also ships it as GarvoLix.Vendor2NvrLogin.js and
// GarvoLix.Vendor3NewLogin.js, which the Vendor2 recorder and newer Vendor3 strategies read. The
// page's user name and password fields are filled and its login button pressed (the form is submitted when it has no button). While the
// page has no login form yet, login throws, and the strategy tries again.
function login(user, password) {
    var userBox = null, passwordBox = null, button = null;
    var inputs = document.getElementsByTagName("input");
    for (var i = 0; i < inputs.length; i++) {
        var type = (inputs[i].type || "text").toLowerCase();
        if (type == "password" && passwordBox == null) {
            passwordBox = inputs[i];
        } else if (type == "text" && userBox == null && passwordBox == null) {
            userBox = inputs[i];
        } else if ((type == "button" || type == "submit") && button == null && passwordBox != null) {
            button = inputs[i];
        }
    }
    if (button == null && passwordBox != null) {
        var buttons = document.getElementsByTagName("button");
        button = buttons.length > 0 ? buttons[0] : null;
    }
    if (userBox == null || passwordBox == null) {
        throw new Error("The login form is not loaded yet");
    }
    userBox.value = user;
    passwordBox.value = password;
    if (button != null) {
        button.click();
    } else {
        passwordBox.form.submit();
    }
}
