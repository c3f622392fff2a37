mergeInto(LibraryManager.library, {
  // Asks the wallet for its accounts and hands the first to the game; any failure goes to its error dialog.
  LoginWithMetamask: function () {
    if (!window.ethereum) {
      SendMessage('WebGLInteract', 'Receive_LoginError', 'No MetaMask wallet found in this browser.');
      return;
    }
    window.ethereum.request({ method: 'eth_requestAccounts' })
      .then(function (accounts) {
        SendMessage('WebGLInteract', 'Receive_Account', accounts[0]);
      })
      .catch(function (error) {
        SendMessage('WebGLInteract', 'Receive_LoginError', error.message || String(error));
      });
  },
});
