using System.Linq;
using System.Collections.Generic;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.Alarm
{
    public class SurveillanceAlarmPanelController : BaseSurveillanceLayoutPanelController, ISurveillanceAlarmPanelController
    {
        /// <summary>
        /// The alarm panel never grows its layout, so placement always stays within the current
        /// scheme.
        /// </summary>
        public override bool CheckChangeNextSheme(bool isCheckFullCells = true, int position = -1)
        {
            //в панели тревог расскладка всегда только 4 ячейки
            return false;
        }

        /// <summary>
        /// Возвращает позицию первой свободной ячейки
        /// </summary>
        public override int GetFirstFreePosition(int position = -1)
        {
            // A non-negative position is taken as given; otherwise placement follows the alarm-age
            // rule.
            return position >= 0
                       ? position //положение в этом методе может задавать специальная логика размещения ячеек на панели и тогда 
                        //позиция задается внешним контроллером
                       : GetCellPositionForEvent(null);
        }

        public int GetCellPositionForEvent(AlarmEventVm eventVm)
        {
            var positions = Enumerable.Range(0, Scheme.CellListLength).ToList();//все возможные позиции ячеек на панели

            int newPos;

            if (CellVms.Count < Scheme.CellListLength)//если есть свободные ячейки - вернем первую из них 
            {
                // Example: a 4-cell scheme with cells at 0 and 2 returns 1.
                newPos = Enumerable.Except(positions, CellVms.Select(cell => cell.Position)).Min();
            }
            else//иначе - ищем подходящую ячейку
            {
                // When every cell holds an active alarm, the cell whose last alarm started
                // earliest is reused, with ties going to the lowest position. If every cell holds
                // eventVm itself, all cells are candidates.
                var resultCells = new List<ISurveillanceAlarmCellController>(Scheme.CellListLength);//список подходящих ячеек

                foreach (var pos in positions)
                {
                    // Index and position are treated as the same here, so a full panel must list
                    // its cells in position order, each as ISurveillanceAlarmCellController.
                    var cell = (ISurveillanceAlarmCellController)CellVms[pos];//ячейка в позиции pos

                    //если по позиции ячейка без тревоги или тревога уже закрыты - ее то и возвращаем
                    if (cell.LastEvent == null || !cell.LastEvent.IsActive)
                    {
                        // The first cell with no alarm, or with an inactive one, wins.
                        return pos;
                    }

                    //иначе - добавим её в подходящие исключая только что закрытое событие
                    //(оно может быть еще видно на панели, но закроется в фоне в текущем потоке)
                    if (cell.LastEvent != eventVm)
                        resultCells.Add(cell);
                }

                if (resultCells.Count == 0)
                    resultCells.AddRange(positions.Select(p => (ISurveillanceAlarmCellController)CellVms[p]));

                //выберем из resultCells ячейку с самым старым последним событием, при равных датах событий - ячейку с самой 
                //первой позицией среди них
                newPos = resultCells.OrderBy(c => c.LastEvent.StartTime).ThenBy(c => c.Position).First().Position;
            }

            return newPos;
        }
    }
}
