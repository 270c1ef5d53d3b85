/*
 * Tests ErrorStore and ExceptionDispatcher. The store keeps the five latest distinct errors, and
 * an error with the same type and message as an earlier one replaces it at the end. The dispatcher
 * describes an exception with matchers parsed from JSON. When no matcher applies, it falls back to
 * the exception's type name and message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Threading;
using Newtonsoft.Json;
using TalriZo.Errors;
using TalriZo.Rx;
using TalriZo.Tests.Support;
using Xunit;

namespace TalriZo.Tests.Core
{
    public sealed class ErrorTests
    {
        /// <summary>
        /// The type name ends in "IOException" and the message says the disk is full, so only the
        /// IIgnoreDescriptionMatch marker keeps the matcher from applying.
        /// </summary>
        private sealed class IgnoredIOException : IOException, IIgnoreDescriptionMatch
        {
            public IgnoredIOException(string message) : base(message) { }
        }

        /// <summary>
        /// A single matcher: the full type name must end in "IOException" and the message must
        /// match "disk .* full".
        /// </summary>
        private const string Descriptions = @"{ ""description_matchers"": [
            { ""description"": { ""title"": ""Disk full"", ""subtitle1"": ""Free some space"", ""subtitle2"": ""then retry"" },
              ""matcher"": { ""full_exception_type_regex"": ""IOException$"", ""exception_message_regex"": ""disk .* full"" } } ] }";

        /// <summary>
        /// Waits up to five seconds for the first published list of exactly count errors; Wait
        /// rethrows the TimeoutException if none comes.
        /// </summary>
        private static IReadOnlyCollection<Error> Errors(ErrorStore store, int count) =>
            store.StreamErrors().FirstAsync(errors => errors.Count == count).Timeout(TimeSpan.FromSeconds(5)).Wait();

        private static Error Raw(Exception ex) => new Error(ErrorDescription.From(ex), ex, DateTime.UtcNow);

        [Fact]
        public void KeepsTheFiveLatestDistinctErrorsAndMovesARepeatToTheEnd()
        {
            var store = new ErrorStore(new DefaultSchedulers(Dispatcher.CurrentDispatcher));
            var added = Enumerable.Range(1, 6).Select(i => Raw(new IOException($"error {i}"))).ToArray();
            foreach (var error in added)
            {
                store.AddNewError(error);
            }
            // Six errors were added and the oldest was dropped, leaving errors 2 to 6.
            Assert.Equal(added.Skip(1), Errors(store, 5));

            // Same type and message as the second one: it replaces it at the end.
            var repeat = Raw(new IOException("error 2"));
            store.AddNewError(repeat);
            // The list 2, 3, 4, 5, 6 becomes 3, 4, 5, 6 followed by the repeat.
            Assert.Equal(added.Skip(2).Append(repeat), Errors(store, 5));
            // Another type with the same message is another error.
            store.AddNewError(Raw(new InvalidOperationException("error 5")));
            // The new error pushes out error 3, so error 4 (added[3]) now comes first.
            Assert.Equal(added[3], Errors(store, 5).First());

            store.ClearAll();
            Assert.Empty(Errors(store, 0));
        }

        /// <summary>
        /// Expected strings are title|subtitle1|subtitle2. The matcher may fire on an inner
        /// exception of the chain, as with "disk C: is full". A blank outer message falls back to
        /// the inner one, and an empty message gives a generic title with empty subtitles.
        /// </summary>
        public static IEnumerable<object[]> Exceptions() => new[]
        {
            new object[] { new IOException("the disk is full"), "Disk full|Free some space|then retry" },
            new object[] { new InvalidOperationException("wrapped", new IOException("disk C: is full")), "Disk full|Free some space|then retry" },
            new object[] { new IOException("the disk is fine"), "IOException|the disk is fine|" },
            new object[] { new IgnoredIOException("the disk is full"), "IgnoredIOException|the disk is full|" },
            // Type and message must match on the same exception of the chain.
            new object[] { new IOException("outer", new Exception("disk is full")), "IOException|outer|" },
            new object[] { new IOException(" ", new Exception("inner text")), "IOException|inner text|" },
            new object[] { new TimeoutException(""), "An error of type TimeoutException occurred||" },
        };

        [Theory]
        [MemberData(nameof(Exceptions))]
        public void DescribesADispatchedExceptionByTheDownloadedMatchers(Exception exception, string expected)
        {
            // The JSON is mapped to a matcher collection that FixedRemoteConfig then serves to the
            // dispatcher.
            var matchers = ErrorDescriptionMatcherMapper.Map(JsonConvert.DeserializeObject<ErrorDescriptionMatchersRootDto>(Descriptions));
            var schedulers = new DefaultSchedulers(Dispatcher.CurrentDispatcher);
            var store = new ErrorStore(schedulers);
            new ExceptionDispatcher(store, new FixedRemoteConfig<ErrorDescriptionMatcherCollection>(matchers), schedulers).Dispatch(exception);

            var error = Errors(store, 1).Single();
            // The stored error keeps the dispatched exception itself, even when an inner exception
            // is the one that matched.
            Assert.Same(exception, error.Exception);
            Assert.Equal(expected, $"{error.Description.Title}|{error.Description.Subtitle1}|{error.Description.Subtitle2}");
        }
    }
}
