using System;
using System.Collections.Generic;

namespace LogicTier.Models
{
    /// <summary>A question of an online test, with its answers (kept in the session while the test runs).</summary>
    [Serializable]
    public class questions
    {
        public int QuestionId { get; set; }
        public string QuestionName { get; set; }
        /// <summary>The right answer's key (A ... F).</summary>
        public string AnsTL { get; set; }
        public int numHeight { get; set; }
        public List<answer> answers { get; set; }
    }

    /// <summary>An answer of a question: its key (A ... F), whether it is the right one ("true"/"false") and the log row of
    /// the question in the attempt.</summary>
    [Serializable]
    public class answer
    {
        public string ansName { get; set; }
        public string isAns { get; set; }
        public string ansKey { get; set; }
        public int order { get; set; }
        public int? LogId { get; set; }
    }

    /// <summary>An answer as the test's page lists it under its question.</summary>
    [Serializable]
    public class _answer
    {
        public string ansName { get; set; }
        public string ansKey { get; set; }
        public int QuestionId { get; set; }
        public int? LogId { get; set; }
        public int ansOrder { get; set; }
    }
}
