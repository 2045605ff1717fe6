// Starts the game's Parse server with its config and the push-delivery stand-in.
const { ParseServer } = require('parse-server');
const PushAdapter = require('../stubs/ParsePush/PushAdapter.js');
const config = require('./config.json');
config.push = { adapter: new PushAdapter() };
config.cloud = __dirname + '/cloud/main.js';
ParseServer.startApp(config);
