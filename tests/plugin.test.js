// The WebGL plugin, with a stand-in wallet and page.
const test = require('node:test');
const assert = require('node:assert');
const plugin = require('node:fs').readFileSync(`${__dirname}/../src/Plugins/WebGL/MetaMask.jslib`, 'utf8');

async function login(ethereum) {
  const page = { LibraryManager: { library: {} }, mergeInto: Object.assign, window: { ethereum } };
  page.SendMessage = (...message) => (page.sent = message.join(' '));
  require('node:vm').runInNewContext(plugin, page);
  page.LibraryManager.library.LoginWithMetamask();
  await new Promise(setImmediate);
  return page.sent;
}

test('an account reaches Receive_Account; a refusal or no wallet, Receive_LoginError', async () => {
  const request = async ({ method }) => (method === 'eth_requestAccounts' ? ['0xab', '0xcd'] : []);
  assert.equal(await login({ request }), 'WebGLInteract Receive_Account 0xab');
  assert.equal(await login({ request: async () => { throw new Error('No'); } }), 'WebGLInteract Receive_LoginError No');
  assert.match(await login(undefined), /^WebGLInteract Receive_LoginError /);
});
