/*
 * Arithmetic on large numbers stored as a float mantissa plus an int unit index, where each index
 * step is a factor of 1000 and BackMathf holds the rescaling factors for gaps of zero to three
 * steps. Gaps wider than three treat the smaller value as negligible. Result indices come back
 * through the static fields ADDIndex, MathfSUBIndex and MathfForIndex, so a caller must read the
 * field right after the call, before another call overwrites it.
 */
using UnityEngine;

public struct MathfExpand
{
    //单位转换 
    private static float[] BackMathf = { 1, 0.001f, 0.000001f,0.000000001f};       
    public static int ADDIndex=0;
    public static int MathfSUBIndex = 0;
    public static int MathfForIndex = 0;
    // _15 + _15 = _15 / _100 + _15 
    //_150 + +_15=_15  /_150 + _15
    //NumA的单位大于NumB的单位=单位+ （NumB的单位/（NumA - NumB单位）+NumA）
    public static float ADD(float numA, int numAIndex, float numB, int numBIndex)
    {
        float returnnum = 0;
        if (numAIndex == numBIndex)//同级别计算相加
        {
            ADDIndex = numAIndex;
            returnnum = numA + numB;
            if (returnnum >= 1000)
            {
                ADDIndex += 1;
                returnnum = returnnum * 0.001f;
            }
            
            return returnnum;
        }

        if (Mathf.Max(numAIndex, numBIndex)-Mathf.Min(numAIndex,numBIndex)<=3)
        {
            if (numAIndex > numBIndex)
            {
                ADDIndex = numAIndex;
                numB = numB * BackMathf[(numAIndex-numBIndex)];// 123e3000000 +123   (123,3) + (12300000000,0) =123K + 123K=246K      
                returnnum = numA + numB;
                if (returnnum >= 1000)
                {
                    ADDIndex += 1;
                    returnnum = returnnum * 0.001f;
                }

                return returnnum;
            }

            if (numBIndex > numAIndex)
            {
                ADDIndex = numBIndex;
                numA = numA * BackMathf[(numBIndex-numAIndex)];              
                returnnum = numA + numB;
                if (returnnum >= 1000)
                {
                    ADDIndex += 1;
                    returnnum = returnnum * 0.001f;
                }
                return returnnum;
            }
        }
        else //差别过大 忽略计算 
        {
            // Gaps of more than three units return the larger operand unchanged.
            if (numAIndex > numBIndex)
            {
                ADDIndex = numAIndex;
                return numA;
            }
            if (numAIndex < numBIndex)
            {               
                ADDIndex = numBIndex;              
                return numB;
            }
            
        }
        return returnnum;
    }

    // _15 - _15 = 0       
    // _150 - _15 = _15 * 10 - _15 = 0
    //numA的单位大于NumB的单位=单位 - （NumB的单位/（NumA + NumB单位）- NumA）
    //小单位结果就是0 numA 大 B 小 结果numA，numB大 A小 结果就是 0
    public static float SUB(float numA, int numAIndex, float numB, int numBIndex)
    {
        // Sets no index field. The result is in numA's unit when that unit is larger or equal, and
        // 0 otherwise. Same-unit results can be below 1 or negative and are left to CheckNum; for
        // example, (1,2)-(500,1) gives 1-0.5 = 0.5.
        float returnnum = 0;
        int Minunit = Mathf.Min(numAIndex, numBIndex);
        int Maxunit = Mathf.Max(numAIndex, numBIndex);
        if (numAIndex == numBIndex||(numAIndex-numBIndex)==0)//同单位相减
        {
            returnnum = numA - numB;
        
            return returnnum;
        }

        if (Maxunit - Minunit <= 3)
        {
            if (Maxunit == numAIndex)
            {
                numB = numB * BackMathf[Maxunit - Minunit];               
                returnnum = numA - numB;
            }
            if (Maxunit == numBIndex)
            {
                return 0;
            }
            
        }
        else
        {
            if (Maxunit == numAIndex)
            {
                return numA;
            }
            if (Maxunit == numBIndex)
            {
                return 0;
            }
            
        }
        return returnnum;
    }

    public static  float CheckNum(float num, int currentindex)
    {
        MathfSUBIndex = currentindex;
        // Moves down at most one unit: (0.5,2) becomes 500 with MathfSUBIndex 1, while any value
        // below 1 at index 0, negatives included, becomes 0.
        if (num < 1 && MathfSUBIndex > 0)
        {
            num = num * 1000;
            MathfSUBIndex--;
           
        }
        else if (num < 1 && MathfSUBIndex == 0)
        {
            num = 0;
            MathfSUBIndex = 0;
            
        }
        return num;

    }

    /// <summary>
    /// Scales one step toward the range 1 to 1000 without tracking an index; GetIndex gives the
    /// matching index shift but never goes below 0.
    /// </summary>
    public static float AsFloat(float num)
    {
        if (num >= 1000)
            num = num * 0.001f;
        if (num < 1)
            num = num * 1000;
        return num;
    }

    public static float  AsForFloat(float num, int currentindex)
    {
        MathfForIndex = currentindex;
        // Divides by 1000 while the value is at least 1000 and raises MathfForIndex each time, for
        // no more steps than there are CompanyData entries past the current index. With at least
        // two entries, (2500000,0) gives 2.5 with MathfForIndex 2.
        for (int i = MathfForIndex; i < GameResInfo.instance.CompanyData.Count; i++)
        {
            if (num >= 1000)
            {
                MathfForIndex++;
                num = num * 0.001f;
            }
            else
                break;
        }

        return num;
    }
    //0 index wave小
    //两个数是否有可计算范围
    public static float CompareMax(float num, int currentIndex, int maxIndex)
    {
        // Expresses num in maxIndex's unit. A smaller maxIndex returns 1, gaps up to three rescale
        // (for example, (500,1,3) gives 0.0005), and wider gaps all use the three-step factor.
        if (maxIndex - currentIndex < 0)
        {
            return 1;
        }      
        if (maxIndex - currentIndex <= 3)
        {
            num = num * BackMathf[maxIndex - currentIndex];
        }
        else
        {           
            return num * 0.000000001f;
        }
        return num;
    }

    public static int GetIndex(float num, int currentIndex)
    {
        int index = currentIndex;
        if (num >= 1000)
            index+= 1;
        if (num < 1 && index> 0)
            index -= 1;
        return index;
      
    }
    /// <summary>
    /// NumA是否大约NumB
    /// </summary>
    /// <param name="numA"></param>
    /// <param name="numAIndex"></param>
    /// <param name="numB"></param>
    /// <param name="numBIndex"></param>
    /// <returns></returns>
    public static bool Compare(float numA, int numAIndex, float numB, int numBIndex)
    {
        // The unit index decides first, and equal values count as greater or equal, so the
        // ordering relies on both mantissas being normalised below 1000.
        if (numAIndex > numBIndex)        
            return true;
        
        if (numAIndex == numBIndex)
        {
            if (numA >= numB)
                return true;
           
        }

        if (numAIndex < numBIndex)       
                return false;  
        return false;
    }
}
