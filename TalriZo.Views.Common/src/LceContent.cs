/*
 * Represents content that is loading, loaded or failed. The generic base reports null and false
 * for everything; three private subclasses each override one flag, plus Content or Exception, and
 * the non-generic LceContent offers factory methods that create them. Callers test the flags to
 * pick which state to show.
 */
namespace TalriZo.Views.Common
{
    using System;

    public abstract class LceContent<T>
        where T : class
    {
        /// <summary>
        /// Virtual get-only properties so each subclass can override its own values; the base
        /// values are what the other states report.
        /// </summary>
        public virtual T Content { get; } = null;

        public virtual Exception Exception { get; } = null;

        public virtual bool IsSuccess { get; } = false;

        public virtual bool IsLoading { get; } = false;

        public virtual bool IsFailure { get; } = false;
    }

    public abstract class LceContent : LceContent<object>
    {
        public static LceContent<TType> CreateLoading<TType>()
            where TType : class => new Loading<TType>();

        public static LceContent<TType> CreateSuccess<TType>(TType content)
            where TType : class => new Success<TType>(content);

        public static LceContent<TType> CreateFailure<TType>(Exception e)
            where TType : class => new Failure<TType>(e);

        /// <summary>
        /// Content may be null here; only IsSuccess marks this as a success.
        /// </summary>
        private class Success<T> : LceContent<T>
            where T : class
        {
            public Success(T content)
            {
                this.Content = content;
            }

            public override T Content { get; }

            public override bool IsSuccess { get; } = true;
        }

        private class Failure<T> : LceContent<T>
            where T : class
        {
            public Failure(Exception exception)
            {
                // A failure must carry an exception, so IsFailure never comes with a null
                // Exception.
                this.Exception = exception ?? throw new ArgumentNullException(nameof(exception));
            }

            public override Exception Exception { get; }

            public override bool IsFailure { get; } = true;
        }

        /// <summary>
        /// Carries neither content nor exception; only IsLoading is true.
        /// </summary>
        private class Loading<T> : LceContent<T>
            where T : class
        {
            public override bool IsLoading { get; } = true;
        }
    }
}
