/*
 * Client for events. It fetches all events or one event by ID from the chosen DataSource and
 * reports a ResponseStatus through a callback. It also increments an event by a step count.
 */
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using System;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEventsClient {
		void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);
		void FetchEvent(DataSource source, string eventId, Action<ResponseStatus,IEvent> callback);
		void IncrementEvent(string eventId, uint stepsToIncrement); 
	}
}
