using System.Collections.Generic;
using Protocol;

namespace UISystem
{
    /// <summary>
    /// One lobby page: its students, the random seat of each (a permutation of the 18 seats) and
    /// whether it is the blank padding page.
    /// </summary>
    public struct MainPetLoopScrolData
    {
        public List<StuInfo> stuInfos;
        public int[] randomSeatIndexs;
        public bool isEmpty;

        public MainPetLoopScrolData(List<StuInfo> stuInfos, int[] randomSeatIndexs, bool isEmpty)
        {
            this.stuInfos = stuInfos;
            this.randomSeatIndexs = randomSeatIndexs;
            this.isEmpty = isEmpty;
        }
    }
}
