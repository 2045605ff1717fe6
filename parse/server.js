// Starts the game's Parse server with its config and the push-delivery stand-in.
const { ParseServer } = require('parse-server');
const PushAdapter = require('../stubs/ParsePush/PushAdapter.js');
const config = require('./config.json');
config.push = { adapter: new PushAdapter() };
// Cloud Code (the push a client asks for) reaches the server over HTTP: its in-process route
// (directAccess) fails with the router package npm installs beside parse-server 9.10.0.
config.cloud = __dirname + '/cloud/main.js';
config.directAccess = false;
ParseServer.startApp(config);
