/*
 * Base for config records: update takes one ini section, updateEx the whole file, chosen by
 * isExUpdate.
 */
using System.Collections.Generic;

public class CData
{
    public CData()
    {
    }

    public virtual void update(Dictionary<string, string> section)
    {
    }

    public virtual void updateEx(Dictionary<string, Dictionary<string, string>> ini)
    {
    }

    public virtual bool isExUpdate()
    {
        return false;
    }
}
