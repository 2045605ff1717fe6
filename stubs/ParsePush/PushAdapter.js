// Stand-in for Apple/Google push delivery, loaded by parse-server: nothing leaves the machine; each push is kept
// in memory and appended to parse/data/pushes.log so a run can read back what was sent to which installations.
const fs = require('fs');
const path = require('path');

class PushAdapter {
  constructor() {
    this.sent = [];
    this.log = path.join(__dirname, '..', '..', 'parse', 'data', 'pushes.log');
  }
  getValidPushTypes() {
    return ['ios', 'android'];
  }
  send(body, installations) {
    const entry = { data: body.data, channels: body.channels, installations: installations.map(i => i.objectId) };
    this.sent.push(entry);
    fs.mkdirSync(path.dirname(this.log), { recursive: true });
    fs.appendFileSync(this.log, JSON.stringify(entry) + '\n');
    return Promise.resolve(installations.map(i => ({ device: { deviceToken: i.deviceToken, deviceType: i.deviceType }, transmitted: true })));
  }
}
module.exports = PushAdapter;
