/*
 * Declares three event types with EventArgs payloads, published and subscribed through the shared
 * event aggregator.
 */
using System;
using RalnoVan.Infrastructure.Events;

namespace DraneTo.Mac.Events
{
	public class ReplaceExistingHomeSiteConfirmationEvent : BaseEvent<EventArgs>
	{
	}

	public class ReplaceExistingHomeSiteCancelEvent : BaseEvent<EventArgs>
	{
	}

	public class RefreshHomeSiteEvent : BaseEvent<EventArgs>
	{
	}
}
