/*
 * Parses a JSON body holding an errors array into VelvovexError values and wraps them in a
 * VelvovexErrorException, which can be returned or thrown. ThrowIfVelvovexError is the checking
 * path: a body that yields no errors array passes through quietly, and any array makes it throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Gateways.Server;
using Newtonsoft.Json;
using UnityEngine;

namespace Domain.UseCases.Api.Server
{
    public static class VelvovexErrorDeserializer
    {
        private struct VelvovexErrorsModel
        {
            public VelvovexError[] errors;
        }

        public static IEnumerable<VelvovexError> Deserialize(string json)
        {
            try
            {
                // Malformed JSON is caught below. Valid JSON without an errors key also returns
                // null, because the struct's field keeps its default.
                return JsonConvert.DeserializeObject<VelvovexErrorsModel>(json).errors;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static VelvovexErrorException DeserializeAsException(string json)
        {
            return new VelvovexErrorException(Deserialize(json));
        }

        public static void ThrowIfVelvovexError(string json)
        {
            var badErrors = Deserialize(json);
            if (badErrors == null) return;
            throw new VelvovexErrorException(badErrors);
        }
    }

    public class VelvovexErrorException : Exception
    {
        public List<VelvovexError> ErrorsList;

        public VelvovexErrorException(IEnumerable<VelvovexError> errors)
        {
            ErrorsList = errors.ToList();
        }

        /// <summary>
        /// Joins every error's text with no separator, so "A" and "B" become "AB".
        /// </summary>
        public override string Message => ErrorsList.Select(error => error.Message).Aggregate(String.Concat);
        public string FirstMessage => ErrorsList.First().Message;
        /// <summary>
        /// The numeric code is cast straight to ErrorCode, so a number with no named member gives
        /// an unnamed enum value instead of failing.
        /// </summary>
        public ErrorCode FirstCode => (ErrorCode)ErrorsList.First().Code;
    }
}
