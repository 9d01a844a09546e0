/*
 * Rewrites an expression string by replacing each $name$ token with text from
 * GetVariableValueHandle and keeping the text between tokens. TryDo walks the string left to
 * right, queueing literal pieces as Normal segments and replaced tokens as Flag segments. It calls
 * itself once per token to continue after it. Rebuild then joins the queued segments in order. The
 * handle must be set before Rebuild for substitution to happen; without it, token names are kept
 * but their $ delimiters are dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using SelsaRo.AIF.MOM.Common;
using SelsaRo.AIF.MOM.MOMMessageFilter;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
	public class ExpressionRefactor
	{
		public const char BEGIN_CHAR = '$';
		public const char END_CHAR = '$';
		private const char BLANK = ' ';
		
		private string _sExpression = "";
		private int _iLength;
		public GetVariableValue GetVariableValueHandle;

		/// <summary>
		/// The expression is fixed here, and a null string throws when its length is read.
		/// </summary>
		public ExpressionRefactor(string sExpression)
		{
			_sExpression = sExpression;
			_iLength = _sExpression.Length;
		}

        public string Rebuild()
        {
			// Strings of two characters or fewer, such as "$$", cannot hold a named token and are
			// returned unchanged.
			if(_iLength>2)
			{
				Queue queue = new Queue();
				TryDo(0,queue);
				if(queue==null)
				{
					return _sExpression;
				}
				int iLength = queue.Count;
				string newExpression = "";
				for(int i=0;i<iLength;i++)
				{
					ExpressionSegment segment = queue.Dequeue() as ExpressionSegment;
					// For "a=$x$+1" with a handle mapping x to 5, the queue holds "a=", "5" and
					// "+1", giving "a=5+1".
					newExpression +=segment.ExSegment;
				}
				return newExpression;
			}
			return _sExpression;
        }
		//如果以$$包含的变量，需要特别处理
		private void TryDo(int iStartIndex, Queue queue)
		{
			int iBeginFlagIndex = _sExpression.IndexOf(BEGIN_CHAR, iStartIndex);
			if (iBeginFlagIndex < 0)
			{
				BuildNormalSeg(iStartIndex,queue);
				return;
			}
			int iEndFlagIndex = _sExpression.IndexOf(END_CHAR, iBeginFlagIndex + 1);
			if(iEndFlagIndex<0)
			{
				BuildNormalSeg(iStartIndex,queue);
				return;
			}
			int iNextBeginFlagIndex = _sExpression.LastIndexOf(BEGIN_CHAR, iEndFlagIndex-1);
			// The search covers the pair including both $ characters. A space there means the pair
			// is not a token, so everything from iStartIndex through the closing $ is kept as
			// literal text.
			int iBlankIndex = _sExpression.IndexOf(BLANK, iNextBeginFlagIndex,iEndFlagIndex-iNextBeginFlagIndex+1);
			
			//if($12$+$34$) $12$+$34$不应该为一个整体
			if (iBlankIndex >= 0)
			{
				BuildNormalSeg(iStartIndex, iEndFlagIndex - iStartIndex+1, queue);
				TryDo(iEndFlagIndex+1,queue);
				return;
			}
			//如果iNextBeginFlagIndex 不在iStartIndex的前后，则说明不在同一个里面。其中iNextBeginFlagIndex是最后结尾的那个$
			if(iNextBeginFlagIndex!=iBeginFlagIndex)
			{
				iBeginFlagIndex = iNextBeginFlagIndex;
			}
			if (iBeginFlagIndex != iStartIndex)
			{
				BuildNormalSeg(iStartIndex, iBeginFlagIndex-iStartIndex, queue);
			}
			

			// The name excludes both delimiters. For "$x$" starting at index 2, it is the single
			// character at index 3.
			string sFlag = _sExpression.Substring(iBeginFlagIndex+1,iEndFlagIndex-iBeginFlagIndex-1);
			if (GetVariableValueHandle != null)
			{
				sFlag = GetVariableValueHandle(sFlag);
			}
			ExpressionSegment segment = new ExpressionSegment(sFlag, ExSegType.Flag);
			queue.Enqueue(segment);

			// Fewer than two characters after the closing $ cannot hold another pair, so any one
			// remaining character is queued as literal text and parsing stops.
			if( (iEndFlagIndex+1>=_iLength) ||((_iLength-1-iEndFlagIndex)<2))
			{
				if (iEndFlagIndex + 1 < _iLength)
				{
					BuildNormalSeg(iEndFlagIndex + 1, queue);
				}
				return;
			}
			//继续往下面进行解析
			TryDo(iEndFlagIndex+1, queue);
		}

		private void BuildNormalSeg(int iStartIndex,int iLength,Queue queue)
		{
			ExpressionSegment segment = new ExpressionSegment(_sExpression.Substring(iStartIndex, iLength), ExSegType.Normal);
			queue.Enqueue(segment);
		}

		private void BuildNormalSeg(int iStartIndex, Queue queue)
		{
			ExpressionSegment segment = new ExpressionSegment(_sExpression.Substring(iStartIndex), ExSegType.Normal);
			queue.Enqueue(segment);
		}


		private void BuildFlagSeg(int iBeginFlagIndex, int iEndFlagIndex,Queue queue)
		{
			ExpressionSegment segment = new ExpressionSegment(_sExpression.Substring(iBeginFlagIndex + 1, iEndFlagIndex - iBeginFlagIndex - 1), ExSegType.Flag);
			queue.Enqueue(segment);
		}
	}

	/// <summary>
	/// Normal marks literal text copied as is, and Flag marks a token's replacement text.
	/// </summary>
	internal enum ExSegType
	{
		Normal,
		Flag
	}

	/// <summary>
	/// Maps a token's name, without its $ delimiters, to the text that replaces the whole token in
	/// the rebuilt expression.
	/// </summary>
	public delegate string GetVariableValue(string sId);
}
