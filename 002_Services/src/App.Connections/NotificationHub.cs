/*
 * Fans notifications out to registered Subscriber delegates under the name
 * MacNotificationProvider. Subscribers are kept in a set that is guarded by locking on the set
 * itself. Notify wraps a title, message and image in a NotificationMessage before publishing it.
 */
using System.Collections.Generic;
using Daldevel.Utils;
 
namespace App.Connections {
    public class NotificationHub : NotifierBase, INamed
    {
        private readonly HashSet<Subscriber> subscribers = new HashSet<Subscriber>();
 
        public string DisplayName { get { return "MacNotificationProvider"; } }
 
        public void Subscribe(Subscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
 		
            lock (subscribers)
            {
                // The set ignores a delegate that is already registered, so subscribing twice
                // still means one delivery per publish.
                var added = subscribers.Add(subscriber);
            }
        }
 
        public void Publish(INotification eventArgs)
        {
            lock (subscribers)
            {
                // Subscribers are called one after another on the publishing thread while the lock
                // is held.
                subscribers.ForEach(currentSubscriber => currentSubscriber(eventArgs));
            }
        }
 
        public void Unsubscribe(Subscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
 
            lock (subscribers)
            {
                var removed = subscribers.Remove(subscriber);
            }
        }
 
        public void Notify(string title, string message, ImageResource image)
        {
            var notification = new NotificationMessage { Title = title, Message = message, Image = image };
            Publish(notification);
        }
    }
}
