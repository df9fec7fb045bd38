/*
 * Minimal forward-only XML tag scanner. Each Read moves a shared index to the next '<' and records
 * the tag name and whether the tag opens or closes. For opening tags it also records the trimmed
 * text up to the following '<'. Attributes are skipped, not parsed. Read(endingTag) lets a loop
 * stop at a given closing tag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TinyXmlReader
{
    private int idx = 0;
    public bool isOpeningTag = false;
    private string xml = string.Empty;
    public string tagName = string.Empty;
    public string content = string.Empty;


    public TinyXmlReader(string newXmlString)
    {
        xml = newXmlString;
    }


    // Indexof a certain char starting from a certain point
    int IndexOf(char _c, int _i)
    {
        for (int i = _i; i < xml.Length; i++)
        {
            if (xml[i] == _c)
                return i;
        }
        return -1;
    }


    // Read the next node
    public bool Read()
    {
        if(idx > -1)
            idx = xml.IndexOf("<", idx);
        if (idx == -1)
            return false;

        idx++;
        int gtIdx = IndexOf('>', idx);
        int spIdx = IndexOf(' ', idx);
        // The name ends at whichever comes first, a space or '>'; for example, "<item id=1>" gives
        // "item".
        if (spIdx == -1 || gtIdx < spIdx)
            spIdx = gtIdx;
        if (gtIdx == -1)
            return false;
        tagName = xml.Substring(idx, spIdx - idx);
        idx = gtIdx;

        if (tagName.StartsWith("/"))
        {
            isOpeningTag = false;
            tagName = tagName.Remove(0, 1);
        }
        else
            isOpeningTag = true;

        // Closing tags leave content holding the previous opening tag's text.
        if (isOpeningTag)
        {
            int stIdx = xml.IndexOf("<", idx);
            if (stIdx == -1)
                return false;
            // For "<a> hi <b>", content is "hi"; a tag directly followed by a child tag gives
            // empty content.
            content = xml.Substring(idx + 1, stIdx - idx - 1);
            content = content.Trim();
        }

        return true;
    }

    // Read until an ending tag is found
    public bool Read(string endingTag)
    {
        bool hasRead = Read();
        if (tagName == endingTag && !isOpeningTag)
            hasRead = false;
        return hasRead;
    }
}
