/*
 * Contract for platform implementations: log in and out, the current session, requesting an email
 * and composing a card.
 */
using Fabric.Twitter;

namespace Fabric.Internal.Twitter
{
	internal interface ITwitter {
        void LogIn();
        void LogOut();
		TwitterSession Session();
        void RequestEmail(TwitterSession session);
        void Compose(TwitterSession session, Card card);
    }
}
