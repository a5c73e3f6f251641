/*
 * Builds a search request body through chained With and Add calls and writes it as one JSON
 * object. Plain parameters, multi-valued parameters and conditions each live in their own
 * dictionary, created on first use. SaveTo writes id, name and extras at the top level, then a
 * search object holding a query object with the limit under current, the name filter, and a
 * feature object gathering all three parameter kinds. The search and query objects are written
 * only when there is a positive limit, a name filter or any parameter dictionary.
 */
using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

//
// INTERNAL - Search
//
internal sealed class SearchQuery : SearchList
{
    /// <summary>
    /// _mode is the name filter text and _modeValue how it applies. _parameters holds single-valued
    /// parameters, _parameterValues multi-valued ones, and _extras top-level extras. _limit is the
    /// limit.
    /// </summary>
    private string _mode;
    private SearchQuery.QueryValue _modeValue;
    
    private IDictionary<string, string> _parameters;
    private IDictionary<string, IEnumerable<string>> _parameterValues;
    
    private IDictionary<string, string> _extras;

    /// <summary>
    /// Per-key conditions from AddMatch with a QueryValue; None is never stored, since AddMatch
    /// removes the key instead.
    /// </summary>
    private IDictionary<string, QueryValue> _conditions;
    
    private long _limit;
    
    public SearchQuery(string searchType) : base (searchType) 
    {
        _modeValue = QueryValue.None;
    }
    
    public SearchQuery(string searchType, string sorting) : base (searchType, sorting)
    {
        _modeValue = QueryValue.None;
    }
    
    /// <summary>
    /// Null or empty text throws ArgumentNullException. A mode of None still counts as a name
    /// filter when SaveTo decides whether to write search and query, but mode and value are then
    /// left out.
    /// </summary>
    public SearchQuery WithNameFilter(string value, QueryValue modeValue)
    {
        if(String.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value");
        }
        
        _mode = value;
        _modeValue = modeValue;
        return this;
    }
    
    public long Limit()
    {
        return _limit;
    }
    
    /// <summary>
    /// Zero or negative means no limit: SaveTo writes current only for values above zero.
    /// </summary>
    public void SetLimit(long value)
    {
        _limit = value;
    }
    
    private bool IsModifiedByMode()
    {
        return !String.IsNullOrEmpty(_mode);
    }
    
    /// <summary>
    /// True as soon as any of the three dictionaries has been created, even if it has since become
    /// empty.
    /// </summary>
    private bool IsModifiedByFeature()
    {
        return _parameters != null || _parameterValues != null || _conditions != null;
    }
    
    private bool HasExtras()
    {
        return _extras != null;
    }
    
    public SearchQuery WithLimit(long value)
    {
        SetLimit(value);
        return this;
    }

    /// <summary>
    /// A repeated key replaces its earlier value, so the last call wins; returns this for chaining.
    /// </summary>
    public SearchQuery WithParameter(string key, string val)
    {
        if(_parameters == null)
        {
            _parameters = new Dictionary<String, String>();
        }
        
        if(_parameters.ContainsKey(key))
        {
            _parameters[key] = val;
        }
        else
        {
            _parameters.Add(key, val);
        }
        return this;
    }
    
    /// <summary>
    /// Stores the given sequence itself, which is enumerated only when SaveTo runs, so changes made
    /// to it before then show in the output.
    /// </summary>
    public SearchQuery WithParameterValues(string key, IEnumerable<string> val)
    {
        if(_parameterValues == null)
        {
            _parameterValues = new Dictionary<String, IEnumerable<String>>();
        }
        
        if(_parameterValues.ContainsKey(key))
        {
            _parameterValues[key] = val;
        }
        else
        {
            _parameterValues.Add(key, val);
        }
        return this;
    }
    
    /// <summary>
    /// A feature parameter that must equal value (WithParameter).
    /// </summary>
    public SearchQuery AddFilter(string key, string value)
    {
        return WithParameter(key, value);
    }

    /// <summary>
    /// Same as AddFilter: an exact-match feature parameter.
    /// </summary>
    public SearchQuery AddMatch(string key, string value)
    {
        return WithParameter(key, value);
    }

    /// <summary>
    /// A feature parameter that matches any of the values (WithParameterValues).
    /// </summary>
    public SearchQuery AddMatch(string key, string[] values)
    {
        return WithParameterValues(key, values);
    }

    /// <summary>
    /// A feature parameter with a condition: True is written as true, SearchIsNotNull as
    /// {"is_null": false}, Active and Events as their text; None removes the condition.
    /// </summary>
    public SearchQuery AddMatch(string key, QueryValue condition)
    {
        if(_conditions == null)
        {
            _conditions = new Dictionary<String, QueryValue>();
        }

        // None deletes any earlier condition for key but still creates the dictionary, which alone
        // makes SaveTo write a feature object, possibly empty.
        if(condition == QueryValue.None)
        {
            _conditions.Remove(key);
        }
        else
        {
            _conditions[key] = condition;
        }
        return this;
    }

    /// <summary>
    /// Same as WithParameter.
    /// </summary>
    public SearchQuery AddSearchTerm(string key, string value)
    {
        return WithParameter(key, value);
    }

    /// <summary>
    /// Same as AddMatch with a condition.
    /// </summary>
    public SearchQuery AddSearchTerm(string key, QueryValue condition)
    {
        return AddMatch(key, condition);
    }

    /// <summary>
    /// Extras become top-level properties next to id and name; a repeated key keeps the last value.
    /// </summary>
    public SearchQuery WithExtra(string key, string value)
    {
        if(_extras == null)
        {
            _extras = new Dictionary<String, String>();
        }
        
        if(_extras.ContainsKey(key))
        {
            _extras[key] = value;
        }
        else
        {
            _extras.Add(key, value);
        }
        return this;
    }
    
    /// <summary>
    /// The nested object writers are disposed in finally blocks, innermost first, so each object is
    /// closed even when writing inside it throws. Example: WithLimit(10) then AddFilter("k", "v")
    /// nests search, then query, holding current 10 and a feature object with k set to v.
    /// </summary>
    internal override void SaveTo(IJsonWriter writer)
    {       
       IObjectWriter root = writer.WriteObject();
        try
        {
            if(HasId())
            {
                writer.WriteProperty("id", ID);
            }
            if(HasValidName)
            {
                writer.WriteProperty("name", Name);
            }
            if(HasExtras())
            {
                foreach(KeyValuePair<String, String> pair in _extras)
                {
                    writer.WriteProperty(pair.Key, pair.Value);    
                }
            }
            if(Limit() > 0 || IsModifiedByMode() || IsModifiedByFeature())
            {
                IObjectWriter search = writer.WriteObject("search");
                try
                {
                    IObjectWriter query = writer.WriteObject("query");
                    try
                    {
                        if(Limit() > 0)
                        {
                            writer.WriteProperty("current", Limit()); 
                        }
                        
                        // value is written as the text active or events.
                        if(IsModifiedByMode() && _modeValue != QueryValue.None)
                        {
                            writer.WriteProperty("mode", _mode);
                            writer.WritePropertyName("value");
                            switch(_modeValue)
                            {
                                case QueryValue.Active : { writer.WriteValue("active"); break; }
                                case QueryValue.Events : { writer.WriteValue("events"); break; }
                            }
                        }
                        
                        // Inside feature, plain parameters come first, then conditions, then
                        // multi-valued arrays, each group in the order its dictionary enumerates.
                        if(IsModifiedByFeature())
                        {
                            IObjectWriter feature = writer.WriteObject("feature");
                            try
                            {
                                if(_parameters != null)
                                {
                                    foreach(KeyValuePair<String, String> pair in _parameters)
                                    {
                                        writer.WriteProperty(pair.Key, pair.Value);    
                                    }
                                }
                                
                                if(_conditions != null)
                                {
                                    foreach(KeyValuePair<String, QueryValue> pair in _conditions)
                                    {
                                        switch(pair.Value)
                                        {
                                            case QueryValue.True : { writer.WriteProperty(pair.Key, true); break; }
                                            case QueryValue.Active : { writer.WriteProperty(pair.Key, "active"); break; }
                                            case QueryValue.Events : { writer.WriteProperty(pair.Key, "events"); break; }
                                            case QueryValue.SearchIsNotNull :
                                            {
                                                using (writer.WriteObject(pair.Key))
                                                {
                                                    writer.WriteProperty("is_null", false);
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }

                                if(_parameterValues != null)
                                {
                                    foreach(KeyValuePair<String, IEnumerable<String>> pair in _parameterValues)
                                    {
                                        // Each multi-valued entry becomes an array named by its
                                        // key, holding bare values.
                                        IDisposable array = writer.BeginArray(pair.Key);
                                        try
                                        {
                                            foreach(String value in pair.Value)
                                            {
                                                writer.WriteValue(value);
                                            }
                                        }
                                        finally
                                        {
                                            if (array != null)
                                            {
                                                array.Dispose();
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (feature != null)
                                {
                                    feature.Dispose();
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (query != null)
                        {
                            query.Dispose();
                        }
                    }
                }
                finally
                {
                    if (search != null)
                    {
                        search.Dispose();
                    }
                }
            }
        }
        finally
        {
            if (root != null)
            {
                root.Dispose();
            }
        }
    }
    
    /// <summary>
    /// None means unset. Active and Events serve both the name filter mode and conditions, written
    /// as the lowercase text active and events.
    /// </summary>
    public enum QueryValue
    {
        None,
        Active,
        Events,
        // Conditions for AddMatch / AddSearchTerm only.
        True,
        SearchIsNotNull
    }
}
