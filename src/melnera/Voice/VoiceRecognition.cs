/*
 * Plain data classes that mirror a nested speech-evaluation reply, holding every field as a public
 * get and set property with no logic. VoiceRecognition carries code, desc and sid with a data
 * part. That part holds read_sentence and read_word, each with lan, type, version and a rec_paper
 * section, which in turn holds read_chapter for sentences or read_word_content for words.
 */
namespace melnera.Voice
{
    public class VoiceRecognition
    {
        public string code { get; set; }
        public string desc { get; set; }
        public string sid { get; set; }
        public Data_Content data { get; set; }
    }
    public class Data_Content
    {
        public read_sentence read_sentence { get; set; }
        public read_word read_word { get; set; }
    }
    public class read_word
    {
        public string lan { get; set; }
        public string type { get; set; }
        public string version { get; set; }
        public rec_paper_word_content rec_paper { get; set; }
    }
    public class rec_paper_word_content
    {
        public read_word_content read_word { get; set; }
    }
    public class read_word_content
    {
        public bool is_rejected { get; set; }
        public double total_score { get; set; }
        /// <summary>
        /// sentence is typed object, so it is not bound to the sentence class by its type; the same
        /// holds for read_chapter.sentence and word.syll.
        /// </summary>
        public object sentence { get; set; }
        public int beg_pos { get; set; }
        public int end_pos { get; set; }
        public string content { get; set; }
        public string except_info { get; set; }
    }
    public class read_sentence
    {
        public string lan { get; set; }
        public string type { get; set; }
        public string version { get; set; }
        public rec_paper_content rec_paper { get; set; }
    }
    public class rec_paper_content
    {
        public read_chapter read_chapter { get; set; }
    }
    public class read_chapter
    {
        /// <summary>
        /// Scores are doubles and beg_pos and end_pos are integers, as in every class here that has
        /// them.
        /// </summary>
        public int beg_pos { get; set; }
        public int end_pos { get; set; }
        public string content { get; set; }
        public string except_info { get; set; }
        public bool is_rejected { get; set; }
        public int word_count { get; set; }
        public double total_score { get; set; }
        public double accuracy_score { get; set; }
        public double fluency_score { get; set; }
        public double integrity_score { get; set; }
        public double standard_score { get; set; }
        public object sentence { get; set; }
    }
    /// <summary>
    /// sentence, word, syll and phone form a chain: a sentence holds a word array, a syll holds a
    /// phone array, and word reaches syll only through its object-typed syll field.
    /// </summary>
    public class sentence
    {
        public int beg_pos { get; set; }
        public int end_pos { get; set; }
        public string content { get; set; }
        public int index { get; set; }
        public double total_score { get; set; }
        public double accuracy_score { get; set; }
        public double fluency_score { get; set; }
        public double standard_score { get; set; }
        public int word_count { get; set; }
        /// <summary>
        /// The property and its element class share the name word, as phone does in syll.
        /// </summary>
        public word[] word { get; set; }
    }
    public class word
    {
        public int beg_pos { get; set; }
        public int end_pos { get; set; }
        public string content { get; set; }
        public string dp_message { get; set; }
        public int global_index { get; set; }
        public int index { get; set; }
        public string property { get; set; }
        public double total_score { get; set; }
        public object syll { get; set; }
    }
    public class syll
    {
        public int beg_pos { get; set; }
        public int end_pos { get; set; }
        public string content { get; set; }
        public double syll_score { get; set; }
        public string syll_accent { get; set; }
        public phone[] phone { get; set; }
    }
    public class phone
    {
        public int beg_pos { get; set; }
        public int end_pos { get; set; }
        public string content { get; set; }
        public string dp_message { get; set; }
    }
}
