/*
 * Builds restart data from the command-line arguments, lets the strategy context pick a matching
 * strategy, runs it, and prints the message of any failure.
 */
using System;
using GARVOLIX.TaskServer.Core.Restart.Data;
using GARVOLIX.TaskServer.Core.Restart.Strategy;

namespace GARVOLIX.ServerControl {
   class Program
   {
       static void Main(string[] args)
       {
           try
           {
               RestartData data = new RestartData(args);
               RestartStrategy restartStrategy = RestartStrategyContext.GetStrategy(data);
               restartStrategy.Execute();
           }
           catch (Exception ex)
           {
               Console.WriteLine(ex.Message);
               // Waits for an input line so the printed error stays on screen.
               Console.ReadLine();
           }
       }
   }
}
