// Cloud Code of the game's server. parse-server takes no push from clients, so a client asks this function to push
// a message to a channel; the server sends it with its own master key.
Parse.Cloud.define('sendPushToChannel', async (req) => {
  await Parse.Push.send({ channels: [req.params.channel], data: { alert: req.params.message } }, { useMasterKey: true });
  return true;
});
