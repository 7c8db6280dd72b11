using System;
using System.Collections.Generic;

namespace GalbeVia
{
    /// <summary>
    /// Integer-free arithmetic evaluator: converts an infix string to postfix with an operator
    /// stack, then evaluates the postfix form in double.
    /// </summary>
    public class Arif
    {
        public Arif()
        { }

        /// <summary>
        /// Определение, является ли аргумент разделителем
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        static private bool IsDelimeter(char c)
        {
            // Spaces and '=' are skipped, so "a = 3" style fragments only contribute their numeric
            // and operator characters.
            if ((" =").IndexOf(c) != -1)
                return true;
            return false;
        }

        /// <summary>
        /// Является ли аргумент оператором
        /// </summary>
        /// <param name="с"></param>
        /// <returns></returns>
        static private bool IsOperator(char с)
        {
            if (("+-/*^()").IndexOf(с) != -1)
                return true;
            return false;
        }

        /// <summary>
        /// '+' and '-' share a priority, as do '*' and '/', so "5-2+1" becomes "5 2 - 1 +".
        /// </summary>
        static private byte GetPriority(char s)
        {
            switch (s)
            {
                case '(': return 0;
                case ')': return 1;
                case '+': return 2;
                case '-': return 2;
                case '*': return 4;
                case '/': return 4;
                case '^': return 5;
                default: return 6;
            }
        }

        /// <summary>
        /// Основной метод получения результата
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        static public double Calculate(string input)
        {
            // Has no unary minus or variable support; a leading '-' pops an empty stack in
            // Counting and throws.
            return Counting(GetExpression(input)); //Решаем полученное выражение
        }

        /// <summary>
        /// метод преобразования входной строки с выражением в postfix -нотацию
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        static public string GetExpression(string input)
        {
            string output = string.Empty;
            Stack<char> operStack = new Stack<char>(); //Стек для хранения операторов

            for (int i = 0; i < input.Length; i++)
            {
                if (IsDelimeter(input[i])) //Разделители пропускаем
                    continue; //Переходим к следующему символу

                if (Char.IsDigit(input[i]))//Если цифра
                {
                    // Reads the whole number, decimal point included, until a delimiter or
                    // operator; i is then stepped back so the outer loop's i++ lands on that
                    // stopping character.
                    while (!IsDelimeter(input[i]) && !IsOperator(input[i]))
                    {
                        output += input[i]; //Добавляем каждую цифру числа к нашей строке
                        i++;

                        if (i == input.Length) break;//Если символ - последний, то выходим из цикла
                    }

                    output += " "; //Дописываем после числа пробел в строку с выражением

                    i--;//Возвращается на один символ назад, к символу перед разделителем
                }

                // This check deliberately runs after the digit branch, so the operator that ended
                // a number is handled in the same iteration.
                if (IsOperator(input[i]))//Если оператор
                {

                    if (input[i] == '(')//Если символ - открывающая скобка
                        operStack.Push(input[i]); //Записываем её в стек
                    else if (input[i] == ')')//Если символ - закрывающая скобка
                    {
                        //Выписываем все операторы до открывающей скобки в строку
                        char s = operStack.Pop();

                        // An unmatched ')' empties the stack and Pop throws
                        // InvalidOperationException.
                        while (s != '(')
                        {
                            output += s.ToString() + ' ';
                            s = operStack.Pop();
                        }
                    }
                    else //Если любой другой оператор
                    {
                        // Pops every operator of equal or higher priority. For example,
                        // "2-3*4+5" gives "2 3 4 * - 5 +", which is -5.
                        while (operStack.Count > 0 //Пока в стеке есть элементы
                            && GetPriority(input[i]) <= GetPriority(operStack.Peek()))//И приоритет нашего оператора меньше или равен приоритету оператора на вершине стека
                                output += operStack.Pop().ToString() + " ";//То добавляем последний оператор из стека в строку с выражением

                        operStack.Push(char.Parse(input[i].ToString()));//Если в стеке не было элементов или не было выполнено условие GetPriority(s) >= GetPriority(stack.Peek()), то добавляем операторы в стек
                    }

                }
            }


            // Leftover '(' from unbalanced input are emitted too and later read by Counting as
            // operators.
            while (operStack.Count > 0) //Когда прошли по всем символам, выкидываем все из стека в строку
                output += operStack.Pop() + " ";


            return output; //Возвращаем выражение в постфиксной записи
        }

        /// <summary>
        /// Метод подсчета значения выражения, записаннного в postfix-нотации
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        static public double Counting(string input)
        {
            double result = 0; //Результат
            Stack<double> temp = new Stack<double>(); //Временный стек для решения

            for (int i = 0; i < input.Length; i++) //Для каждого символа в строке
            {
                //Если символ - цифра, то читаем все число и записываем на вершину стека
                if (Char.IsDigit(input[i]))
                {
                    string a = string.Empty;

                    // Numbers in the postfix string are space-separated, and the space is a
                    // delimiter, so this stops at the separator that GetExpression wrote.
                    while (!IsDelimeter(input[i]) && !IsOperator(input[i])) //Пока не разделитель
                    {
                        a += input[i]; //Добавляем
                        i++;
                        if (i == input.Length) break;
                    }
                    temp.Push(double.Parse(a)); //Записываем в стек
                    i--;
                }
                else if (IsOperator(input[i])) //Если символ - оператор
                {
                    //Берем два последних значения из стека
                    double a = temp.Pop();
                    // The first pop is the right operand, so "b - a" keeps the written order: "8 3
                    // -" gives 5.
                    double b = temp.Pop();


                    switch (input[i]) //И производим над ними действие, согласно оператору
                    {
                        case '+': result = b + a; break;
                        case '-': result = b - a; break;
                        case '*': result = b * a; break;
                        // Division is floating point; dividing by zero yields Infinity or NaN
                        // rather than throwing.
                        case '/': result = b / a; break;
                        case '^': result = double.Parse(Math.Pow(double.Parse(b.ToString()), double.Parse(a.ToString())).ToString()); break;
                    }

                    temp.Push(result); //Результат вычисления записываем обратно в стек
                }
            }
            // An empty input leaves the stack empty and Peek throws.
            return temp.Peek(); //По завершению цикла, результат виден на вершине стека
        }
    }
}
