// Stand-in room server: evaluates a random-join filter, conditions joined by AND such as "0.9 <= a * 0.5 + b AND roomname = x", over a room's lobby parameters.
using System;
using System.Collections.Generic;
using System.Globalization;

public class RoomFilter
{
    private readonly List<string> tokens_ = new List<string>();
    private readonly string roomName_;
    private readonly Dictionary<string, object> values_;
    private int index_;

    private RoomFilter(string filter, string roomName, Dictionary<string, object> values)
    {
        roomName_ = roomName;
        values_ = values;
        int i = 0;
        while (i < filter.Length)
        {
            char c = filter[i];
            if (char.IsWhiteSpace(c))
            {
                i++;
            }
            else if (char.IsLetterOrDigit(c) || c == '_')
            {
                // A word runs over letters, digits, '_', '.' and '-': names, numbers such as 1E-05
                // and unquoted room names such as GUIDs.
                int start = i;
                while (i < filter.Length && (char.IsLetterOrDigit(filter[i]) || filter[i] == '_' || filter[i] == '.' || filter[i] == '-'))
                {
                    i++;
                }
                tokens_.Add(filter.Substring(start, i - start));
            }
            else if ((c == '<' || c == '>' || c == '!') && i + 1 < filter.Length && (filter[i + 1] == '=' || filter[i + 1] == '>'))
            {
                tokens_.Add(filter.Substring(i, 2));
                i += 2;
            }
            else
            {
                tokens_.Add(c.ToString());
                i++;
            }
        }
    }

    /// <summary>True for an empty filter or when every condition holds.</summary>
    public static bool Matches(string filter, string roomName, Dictionary<string, object> values)
    {
        if (string.IsNullOrWhiteSpace(filter))
        {
            return true;
        }
        try
        {
            return new RoomFilter(filter, roomName, values).Conditions();
        }
        catch (FormatException)
        {
            return false;
        }
    }

    private string Peek()
    {
        return index_ < tokens_.Count ? tokens_[index_] : null;
    }

    private string Next()
    {
        if (index_ >= tokens_.Count)
        {
            throw new FormatException("filter ends early");
        }
        return tokens_[index_++];
    }

    private bool Conditions()
    {
        bool result = Condition();
        while (Peek() != null && Peek().Equals("AND", StringComparison.OrdinalIgnoreCase))
        {
            Next();
            result &= Condition();
        }
        if (Peek() != null)
        {
            throw new FormatException("unexpected " + Peek());
        }
        return result;
    }

    private bool Condition()
    {
        object left = Sum();
        string op = Next();
        object right = Sum();
        int order;
        if (left is double && right is double)
        {
            order = ((double)left).CompareTo((double)right);
        }
        else
        {
            order = string.CompareOrdinal(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));
        }
        switch (op)
        {
            case "=": return order == 0;
            case "!=":
            case "<>": return order != 0;
            case "<": return order < 0;
            case "<=": return order <= 0;
            case ">": return order > 0;
            case ">=": return order >= 0;
            default: throw new FormatException("unknown operator " + op);
        }
    }

    private object Sum()
    {
        object value = Product();
        while (Peek() == "+" || Peek() == "-")
        {
            string op = Next();
            double right = Number(Product());
            value = op == "+" ? Number(value) + right : Number(value) - right;
        }
        return value;
    }

    private object Product()
    {
        object value = Operand();
        while (Peek() == "*" || Peek() == "/")
        {
            string op = Next();
            double right = Number(Operand());
            value = op == "*" ? Number(value) * right : Number(value) / right;
        }
        return value;
    }

    private object Operand()
    {
        string token = Next();
        if (token == "(")
        {
            object value = Sum();
            if (Next() != ")")
            {
                throw new FormatException("missing )");
            }
            return value;
        }
        if (token == "-")
        {
            return -Number(Operand());
        }
        if (token.Equals("roomname", StringComparison.OrdinalIgnoreCase))
        {
            return roomName_;
        }
        object named;
        if (values_.TryGetValue(token, out named))
        {
            return IsNumber(named) ? Convert.ToDouble(named, CultureInfo.InvariantCulture) : named;
        }
        double number;
        if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            return number;
        }
        return token;
    }

    private static bool IsNumber(object value)
    {
        return value is double || value is float || value is int || value is long || value is short || value is byte;
    }

    private static double Number(object value)
    {
        if (value is double)
        {
            return (double)value;
        }
        throw new FormatException("not a number: " + value);
    }
}
