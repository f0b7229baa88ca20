/*
 * Lays out a TextMesh string so it fits within MaxWidth, and within MaxHight when that is above 0,
 * by repeatedly setting TheMesh.text and measuring the renderer bounds. Update runs the layout
 * once each time NeedsLayout is set. RemoveHTMLCode strips markup tags and records where they
 * were. The stripped text goes to StringWrap either one non-ASCII character at a time or one ASCII
 * run at a time, BreakPartIfNeeded splits words wider than a line, and InsertHTMLCode puts the
 * tags back. TheMesh.text is both scratch space and the growing output across these calls, and
 * TextmeshTooHigh carries the height cutoff from StringWrap back to Update.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A markup tag cut out of the text. m_Data is the whole tag from '&lt;' through '&gt;', and m_Pos
/// is its index in the text with every earlier tag and newline removed.
/// </summary>
public class PosData
{
    public int m_Pos = 0;
    public string m_Data = string.Empty;
}

[RequireComponent(typeof(TextMesh))]
[ExecuteInEditMode]
public class SmartTextMesh : MonoBehaviour
{
    public TextMesh TheMesh;

    /// <summary>
    /// Widest allowed line, in renderer-bounds units; 0 turns layout off and shows UnwrappedText
    /// unchanged.
    /// </summary>
    public float MaxWidth = 500.0f;

    /// <summary>
    /// Tallest allowed text; 0 or less means there is no height limit.
    /// </summary>
    public float MaxHight = 0.0f;

    /// <summary>
    /// Update lays the text out only while this is true and then clears it, so setting it again
    /// forces a new layout.
    /// </summary>
    public bool NeedsLayout = true;

    /// <summary>
    /// Source text for every layout; the laid-out result goes only to TheMesh.text.
    /// </summary>
    public string UnwrappedText;

    /// <summary>
    /// When false, wrapping is skipped and an over-wide text is instead trimmed from the front.
    /// </summary>
    public bool WrapString = true;

    /// <summary>
    /// When set, Update normalizes line breaks and turns each [L] into a line break.
    /// </summary>
    public bool ConvertNewLines;

    /// <summary>
    /// Set by StringWrap when adding a part would exceed MaxHight; Update then stops feeding text.
    /// </summary>
    private bool TextmeshTooHigh = false;
    
    //Important！！
    //Unity 的Textmesh對於Html標記，重置起來並不理想。
    //因此將標記存起來後，並修換成空白，再設定文字；最後才將標記還原。
    private List<PosData> m_HTMLPos = new List<PosData>(); 
    /// <summary>
    /// Indices where RemoveHTMLCode found newlines, filled alongside m_HTMLPos.
    /// </summary>
    private List<int> m_BreakLinePos = new List<int>();                                                                            

    void Awake()
    {
    }
    
    // Use this for initialization
    void Start()
    {
        // Seeds UnwrappedText from the mesh only when it is null, so text set beforehand is kept.
        if (TheMesh == null)
        {
            TheMesh = transform.GetComponent<TextMesh>();
            if (TheMesh != null)
            {
                if (UnwrappedText == null)
                {
                    UnwrappedText = TheMesh.text;
                }
            }
        }
    }
    /// <summary>
    /// 斷字
    /// </summary>
    /// <param name="part"></param>
    /// <returns></returns>
    string BreakPartIfNeeded(string part)
    {
        // Saved because StringWrap keeps the line it is building in TheMesh.text; it is restored
        // before returning.
        string originalText = TheMesh.text;

        //test on single line
        try
        {
            TheMesh.text = part;
        }
        catch (ArgumentException e)
        {
            Debug.LogError(e.Message);
        }

        // A part that fits is returned unchanged; only a wider part is split.
        if (TheMesh.renderer.bounds.size.x > MaxWidth)
        {
            string origPart = part;
            part = string.Empty;
            //way too long single string, need to break it up
            while (true)
            {
                int foundTheEnd = 2;
                // Grows the prefix one character at a time, starting from 2, until it overflows,
                // then backs off one to get the longest prefix that fits. If even 2 characters
                // overflow, one character is taken per line.
                for (; foundTheEnd <= origPart.Length; foundTheEnd++)
                {
                    TheMesh.text = origPart.Substring(0, foundTheEnd);
                    if (TheMesh.renderer.bounds.size.x > MaxWidth)
                    {
                        foundTheEnd--;
                        break;
                    }
                }
                // When no prefix overflowed, foundTheEnd ends past the length and the rest is
                // appended whole. For example, with room for 5 characters, "abcdefgh" becomes
                // "abcde", a newline, then "fgh".
                if (foundTheEnd >= origPart.Length)
                {
                    part += origPart;
                    break;
                }
                else
                {
                    part = part + origPart.Substring(0, foundTheEnd) + Environment.NewLine;
                    origPart = origPart.Substring(foundTheEnd);
                }
            
            }
            part = part.TrimEnd();//< -  strip the return on the last part
        }

        TheMesh.text = originalText;
        return (part);
    }

    /// <summary>
    /// 文字換行
    /// </summary>
    /// <param name="inputString"></param>
    /// <param name="addSpace"></param>
    void StringWrap(string inputString, bool addSpace)
    {
        // Continues from the text already in TheMesh.text. originalText holds everything placed
        // before the current part, so an overflowing line can be closed at that point.
        string originalText = TheMesh.text;
        //allow input string with special return characters to get parsed correctly:
        string[] parts = inputString.Split(' ');
        
        string addText;
        string testString = TheMesh.text;
        string lastTestString = null;
        List<string> splitStrings = new List<string>();//each entry is a length of string which will fit on one line

        // addSpace restores the space that Split removed between words; a single non-ASCII
        // character is passed with false, and the last part never gets one.
        if (addSpace)
            addText = " ";
        else
            addText = string.Empty;

        for (int i = 0; i < parts.Length; i++)
        {
            // Over-wide words are split into fitting lines before being placed.
            string part = BreakPartIfNeeded(parts[i]);
            
            // Do we need to add a space?
            if (i == parts.Length - 1)
            {
                addText = string.Empty;
            }
           
            TheMesh.text += part + addText;

            // The bounds width covers the widest line, and earlier lines already fit, so overflow
            // means the current line is too long. The text before this part becomes a finished
            // line, and the part starts a new one.
            if (TheMesh.renderer.bounds.size.x > MaxWidth)
            {
                splitStrings.Add(originalText + Environment.NewLine);
                originalText = string.Empty;               
                TheMesh.text = part + addText;//prepare for the next loop        
            }
            else 
            {
                //test for explicit CR
                string noCRString = TheMesh.text;
                // Also checks whether appending a line break would overflow; if it would, the line
                // is closed here as well.
                TheMesh.text = noCRString + Environment.NewLine;
                if (TheMesh.renderer.bounds.size.x > MaxWidth)
                {
                    splitStrings.Add(originalText + Environment.NewLine);
                    originalText = string.Empty;
                    TheMesh.text = part + addText; //prepare for the next loop          
                }
                else 
                {
                    TheMesh.text = noCRString;//restore--prepare for the next loop
                }
            }
                                        
            // Joins the finished lines with the current line so the full height can be measured.
            testString = string.Empty;  
            for (int j = 0; j < splitStrings.Count; j++)
            {
                testString += splitStrings[j];
            }
            testString += TheMesh.text;
            lastTestString = TheMesh.text;
            
            TheMesh.text = testString; //see if the entire string will leave a string left over at the next loop
            if (MaxHight > 0)
            {
                // When too high, the current line is cut just before this part and the loop stops,
                // dropping all later parts. If finished lines exist, the block below then keeps
                // only those.
                if (TheMesh.renderer.bounds.size.y > MaxHight)
                {
                    TextmeshTooHigh = true;
                    
                    TheMesh.text = lastTestString;//restore
                    int partIndex = TheMesh.text.LastIndexOf(part + addText);
                    TheMesh.text = TheMesh.text.Substring(0, partIndex);
                    break;
                }
            }
            // Puts the current line back so the next part is added to it.
            TheMesh.text = lastTestString;
            originalText = TheMesh.text;//restore, save everything for the next loop
        }

        // At this point TheMesh.text holds only the current line, so the finished lines are
        // written back ahead of it.
        if (splitStrings.Count > 0)
        {
            //add the leftover
            testString = TheMesh.text;
            TheMesh.text = string.Empty;

            while (splitStrings.Count > 0)
            {
                string split = splitStrings[0];
                TheMesh.text += split;
                splitStrings.RemoveAt(0);
            }

            if (!TextmeshTooHigh)
            {
                TheMesh.text += testString;
            }
        }
     
    }


    /// <summary>
    /// 因為Unity 的TextMesh對於html的支援不佳，
    ///所以必須先移除後計算寬度
    /// </summary>
    /// <param name="originalString"></param>
    /// <returns></returns> 
    string RemoveHTMLCode(List<PosData> HTMLPos, List<int> breakLinePos, string originalString, int startIndex)
    {
        // Scans from startIndex for the first tag prefix or newline and handles only that one,
        // then recurses from the same index. A tag is cut out and recorded. A newline is removed
        // while the rest is processed and then put back. The result keeps its newlines but has no
        // tags.
        string resultString = string.Empty;

        char[] originalChar = originalString.ToCharArray();
        
        //其餘開始符號
        List<string> checkTagList = new List<string>();
        // Matching is by prefix only, so any text starting with one of these, such as "<br>", is
        // treated as a tag up to the next '>'.
        checkTagList.Add("<b");
        checkTagList.Add("<i");
        checkTagList.Add("<size");
        checkTagList.Add("<color=");
        checkTagList.Add("<material=");
        checkTagList.Add("<quad material");
        //結束符號(目前不須特別處理)
        checkTagList.Add("</");

        bool isHaveTag = false;  //裡面是否有記號
        bool isHaveBreakLine = false;  //有沒有斷行的記號

        resultString = originalString;

        int i;
        //從頭檢查整串字串 扣掉<xx 及 </xx>
        for (i = startIndex; i < originalChar.Length; i++)
        {
            //檢查是否有HTML，切掉*********************************************************   
            //先檢查整個字串的前n個字母
            //抓出可能有的樣式

            string leftChars = originalString.Substring(i);

            // The scan stops at the first tag or newline, so each call handles exactly one of
            // them.
            foreach (string checkTag in checkTagList)
            {
                //剩下的字元數量太少直接進入下一個字
                if (leftChars.Length < checkTag.Length)
                {
                    continue;
                }

                string pos = originalString.Substring(i, checkTag.Length);
                if (checkTag == pos)
                {
                    isHaveTag = true;
                    break;
                }
            }

            if (isHaveTag)
            {
                break;
            }
            ///檢查是否有HTML，切掉*********************************************************

            //***********************************************************
            //檢查是否有斷行符號
            //***********************************************************
            if (leftChars.Length < Environment.NewLine.Length)
            {
                continue;
            }
            string pos2 = originalString.Substring(i, Environment.NewLine.Length);
            if (pos2 == Environment.NewLine)
            {
                isHaveBreakLine = true;
            }

            if (isHaveBreakLine)
            {
                break;
            }
        }



        //檢查是否有HTML，切掉*********************************************************
        if (isHaveTag)
        {
            //找到 ">"號的位置
            int index = originalString.IndexOf(">", i);
            // Without a closing '>', the string is returned unchanged from this point on.
            if (index >= 0)
            {
                //切除掉該段
                string cutNewString = originalString.Remove(i, index - i + 1);
                string cutData = originalString.Substring(i, index - i + 1);

                PosData posData = new PosData();
                posData.m_Pos = i;
                posData.m_Data = cutData;
                HTMLPos.Add(posData);
                resultString = RemoveHTMLCode(HTMLPos, breakLinePos, cutNewString, i);
            }
            else
            {
                Dalvitix2DUtility.DebugErrorLogForUnityEditor("字串可能有誤" + originalString);
            }
        }
        //檢查是否有HTML，切掉*********************************************************
   //***********************************************************
        //檢查是否有斷行符號
       //*********************************************************** 
        if(isHaveBreakLine)
        { 
            //5.把換行符號拿掉
            string cutNewString = originalString.Remove(i, Environment.NewLine.Length);//去除斷行字元

            // The newline is removed before recursing so later tag positions treat it as gone,
            // which matches how InsertHTMLCode removes newlines before inserting.
            breakLinePos.Add(i);

            // The recursive result has every later tag removed, so i still marks where the newline
            // was, and it is inserted back there.
            resultString = RemoveHTMLCode(HTMLPos, breakLinePos, cutNewString, i);
        }
   //***********************************************************
        //檢查是否有斷行符號
      //***********************************************************

        //此時的位置是刪除HTML及換行後的字的
        //所以要先加回換行(原本HTML判斷區段
        if (isHaveBreakLine)
        {
            //特別處理：已經寫好在list裡面 但要插入這個斷行
            resultString = resultString.Insert(i, Environment.NewLine);
        }
   //***********************************************************
        //檢查是否有斷行符號 重新插入結束
       //***********************************************************  

        return resultString;
    }

    /// <summary>
    /// 因為Unity 的對於html的支援不佳，所以計算寬度是先移除後計算的
    /// </summary>
    /// <param name="HTMLPos"></param>
    /// <param name="inputString"></param>
    string InsertHTMLCode(List<PosData> HTMLPos, string inputString)
    {
        // Puts tags back from the last recorded to the first, so inserting a later tag never
        // shifts the position of an earlier one.
        string resultStr = inputString;
        List<int> removeLinePos = new List<int>();
        //i為了這個threadhold要顯示的斷行數量
        int nowLinePos = -1;
        // A tag whose text the height limit cut off goes at the end of the text, before the tags
        // after it that went there first, so tags stay paired.
        int textLength = inputString.Replace(Environment.NewLine, string.Empty).Length;

        //應該要使用反向方式檢查
        while (HTMLPos.Count > 0)
        {
            int index = HTMLPos.Count - 1;
            PosData pdata = HTMLPos[index];

            do
            {
                // Newlines before the tag position are removed one by one, because recorded
                // positions count none of them; a newline at or after the position ends the loop.
                nowLinePos = resultStr.IndexOf(Environment.NewLine);
                if (nowLinePos >= 0 && nowLinePos < pdata.m_Pos)
                {
                    removeLinePos.Add(nowLinePos);
                    resultStr = resultStr.Remove(nowLinePos, Environment.NewLine.Length);
                }
            } while (nowLinePos != -1 && nowLinePos < pdata.m_Pos);  

            // For example, for tag "<b>" at 3 in "ab", newline, "cdef": the newline at 2 is
            // removed, giving "abcdef"; the tag goes in at 3, giving "abc<b>def"; then the newline
            // goes back in at 2.
            resultStr = resultStr.Insert(Math.Min(pdata.m_Pos, textLength), pdata.m_Data);


            //將移除的斷行插回去
            while (removeLinePos.Count > 0)
            {
                // Newlines are reinserted in reverse order of removal, because each recorded index
                // was taken after the earlier newlines were already removed.
                int i = removeLinePos.Count - 1;
                int pos = removeLinePos[i];
                resultStr = resultStr.Insert(pos, Environment.NewLine);
                removeLinePos.RemoveAt(i);
            }
            // HTMLPos is emptied as it is consumed, so Update's m_HTMLPos is empty afterwards.
            HTMLPos.RemoveAt(index);
        }

        return resultStr;
    }




    // Update is called once per frame
    void Update()
    {
        // The flag is cleared only after the active check, so an inactive object keeps its layout
        // pending and is tried again on a later frame.
        if (!NeedsLayout)
        {
            return;
        }
        //check the wrapped version of the string for overflow
        if (!TheMesh.gameObject.activeInHierarchy)
        {
            return;
        }
        //after this frame we won't need to do this anymore since we have the layout finalized.
        NeedsLayout = false;

        // Each newline sequence is first turned into "\n" so the second Replace doesn't double it;
        // then every "\n" becomes the platform newline.
        if (ConvertNewLines)
        {
            //可以指定換行符號
            UnwrappedText = UnwrappedText.Replace(Environment.NewLine, "\n").Replace("\n", Environment.NewLine);
            UnwrappedText = UnwrappedText.Replace("[L]", Environment.NewLine);
        }



        //***************************************************
        //如果寬度設成0--關閉smart text功能
//***************************************************
        if (MaxWidth == 0)
        {
            TheMesh.text = UnwrappedText;
            return;
        }
//***************************************************
        //如果寬度設成0--關閉smart text功能
     //***************************************************

        m_HTMLPos.Clear();
        // Both lists are refilled by RemoveHTMLCode for this layout.
        m_BreakLinePos.Clear();

        //先移除原本的文字中，我們自行指定的功能標記
        string tmp = Dalvitix2DUtility.ReplaceSpecialWord(UnwrappedText);
//先移除可能會影響寬度判斷的幾個html標記與原有換行符號
        tmp = RemoveHTMLCode(m_HTMLPos, m_BreakLinePos, tmp, 0);



        //end html***************************
        char[] chars = tmp.ToCharArray();
        // StringWrap builds on whatever TheMesh.text holds, so it must start empty.
        TheMesh.text = string.Empty;
        string splitString = string.Empty;

        // Reset so a new layout isn't cut short by an earlier height overflow.
        TextmeshTooHigh = false;

        if (WrapString)
        {
//**********************************************************
            //如果文字長度有超過目前設定的範圍
//**********************************************************
            for (int c = 0; c < chars.Length; c++)
            {
                //亞洲字串都是多bytes的，英文字串是一個bytes一個字母
                string aChar = string.Format("{0}", chars[c]);
                // UTF-8 uses 2 or more bytes for any character above U+007F. Such characters are
                // wrapped one at a time and can break anywhere, while ASCII characters, including
                // spaces and newlines, collect into a run that is wrapped at spaces.
                int bytesLength = System.Text.Encoding.UTF8.GetBytes(aChar).Length;

                //是亞洲字串，立即做換行處理
                if (bytesLength >= 2)
                {
                    //如果原本有英文串暫存
                    if (!string.IsNullOrEmpty(splitString))
                    {
                        // The pending ASCII run is wrapped before the character that follows it,
                        // so text order is kept.
                        StringWrap(splitString, true);
                        splitString = string.Empty;
                    }
                    StringWrap(aChar, false);
                }
                else
                {
                    //可能是英文串
                    splitString += chars[c];
                }

                //到達指定行數後直接跳開
                if (TextmeshTooHigh)
                {
                    break;
                }
            }

            //把殘留的英文串做換行
            if (!string.IsNullOrEmpty(splitString))
            {
                StringWrap(splitString, true);
            }
//**********************************************************
            //如果文字長度有超過目前設定的範圍
     //**********************************************************

            //重新把HTML語法插回
            if (m_HTMLPos.Count > 0)
            {
                // Tags are reinserted into the wrapped text, and InsertHTMLCode skips over the
                // newlines wrapping added when placing them.
                TheMesh.text = InsertHTMLCode(m_HTMLPos, TheMesh.text);
            }

        }
        else
        {
            // Without wrapping, the raw text is shown. If it is too wide, characters are dropped
            // from the front until it fits, so the end of the text stays visible.
            TheMesh.text = UnwrappedText;
            if(TheMesh.renderer.bounds.size.x > MaxWidth)
            {
                chars = UnwrappedText.ToCharArray();
                List<char> aNewChars = new List<char>();

                // Starts from the second character, so one character is dropped before the first
                // measurement. For example, if "abcdef" is too wide, "bcdef", then "cdef", and so
                // on are tried until one fits.
                for (int c = 1; c < chars.Length; c++)
                {
                    aNewChars.Add(chars[c]);
                }

                Bounds bounds;
                Vector3 bSize;
                do
                {
                    TheMesh.text = string.Empty;
                    foreach (char c in aNewChars)
                    {
                        TheMesh.text += c;
                    }
                    aNewChars.RemoveAt(0);

                    bounds = TheMesh.renderer.bounds;
                    bSize = bounds.size;

                }
                while (bSize.x > MaxWidth);

            }
            
        }


    }

    /// <summary>
    /// 外部直接強制顯示
    /// </summary>
    public void ForceUpdate()
    {
        // Lays out only when NeedsLayout is already true.
        Update();
    }

    [ContextMenu("TestShowResult")]
    public void TestShowResult()
    {
        // Context-menu entry that forces a new layout; it also works in the editor because of
        // ExecuteInEditMode.
        NeedsLayout = true;
        Update();
    }
}
