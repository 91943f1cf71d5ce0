/*
 * Builds a text string from Unity IMGUI key events while no GUI control holds keyboard focus.
 * Update reads Event.current, which Unity only sets during OnGUI, so it must be called from an
 * OnGUI handler. Printable keys append through writeResult, which stops growing at
 * iResultMaxLength, and Backspace removes the last character directly. The constructor also fills
 * a list of special characters exposed for other code.
 */
using System.Collections.Generic;
using UnityEngine;

public class CKeyboard
{
/// <summary>
/// Fills lstSpecialString once, so each instance starts with the same list.
/// </summary>
public CKeyboard()
		{
		MakeSpecialString();
		}

void Start()
		{


		}

public void Update()
		{

		
		// Only KeyDown events are handled; key-up, repaint and layout events pass without change.
		switch(Event.current.type)
		{
			case EventType.KeyDown:
				// keyboardControl 0 means no text field has focus, so typing goes to this buffer
				// rather than a GUI control.
				if( GUIUtility.keyboardControl == 0 && Event.current.isKey ) {
					switch( Event.current.keyCode ) 
					{
						// Shortens m_strResult directly, bypassing the length check in
						// writeResult.
						case KeyCode.Backspace : // 8
							{
								// The guard keeps Remove from getting index −1, which would throw
								// on an empty string.
								if( 0 < m_strResult.Length ) {
									m_strResult = m_strResult.Remove(m_strResult.Length-1,1);
								}		
							}
							break;
						// Control keys such as Tab, Clear, Pause and Escape leave the text
						// unchanged.
						case KeyCode.Tab : // 9
							{
							}
							break;
						case KeyCode.Clear : // 12
							{
								
							}
							break;
						// Return adds nothing while this buffer has focus; only the branch for a
						// focused GUI control reacts to it.
						case KeyCode.Return : // 13
							{
								
							}
							break;
						case KeyCode.Pause : // 19
							{
								
							}
							break;
						case KeyCode.Escape : // 27
							{
								
							}
							break;		
						// Space adds nothing, so typed text never contains spaces.
						case KeyCode.Space : // 32
							{
							}
							break;	
						// Symbol key codes such as Exclaim or Hash add nothing; those characters
						// come from Shift with the number row instead.
						case KeyCode.Exclaim : // 33
							{
							}
							break;	
						case KeyCode.DoubleQuote : // 34
							{
							}
							break;	
						case KeyCode.Hash : // 35
							{
							}
							break;	
						case KeyCode.Dollar : // 36
							{
							}
							break;	
						case KeyCode.Ampersand : // 38
							{
							}
							break;	
						case KeyCode.Quote : // 39
							{
								// Shift picks the upper character of a US layout key, so Quote
								// gives '"' shifted and '\'' otherwise; every writable case below
								// follows this pattern.
								if( Event.current.shift ) {
									writeResult += '"';
								}
								else {
									writeResult += '\'';
								}
							}
							break;	
						case KeyCode.LeftParen : // 40
							{
							}
							break;	
						case KeyCode.RightParen : // 41
							{
							}
							break;	
						case KeyCode.Asterisk : // 42
							{
							}
							break;	
						case KeyCode.Plus : // 43
							{
							}
							break;	
						// Comma, Minus, Period and Slash give '<', '_', '>' and '?' with Shift,
						// their plain character otherwise.
						case KeyCode.Comma : // 44
							{
								if( Event.current.shift ) {
									writeResult += '<';
								}
								else {
									writeResult += ',';
								}
							}
							break;	
						case KeyCode.Minus : // 45
							{
								if( Event.current.shift ) {
									writeResult += '_';
								}
								else {
									writeResult += '-';
								}	
							}
							break;	
						case KeyCode.Period : // 46
							{
								if( Event.current.shift ) {
									writeResult += '>';
								}
								else {
									writeResult += '.';
								}
							}
							break;	
						case KeyCode.Slash : // 47
							{
								if( Event.current.shift ) {
									writeResult += '?';
								}
								else {
									writeResult += '/';
								}
							}
							break;	
						// Number row: Shift gives the symbol above the digit on a US layout, so
						// Alpha1 gives '!' and Alpha0 gives ')'.
						case KeyCode.Alpha0 : // 48
							{
								if( Event.current.shift ) {
									writeResult += ')';
								}
								else {
									writeResult += '0';
								}
							}
							break;	
						case KeyCode.Alpha1 : // 49
							{
								if( Event.current.shift ) {
									writeResult += '!';
								}
								else {
									writeResult += '1';
								}
							}
							break;	
						case KeyCode.Alpha2 : // 50
							{
								if( Event.current.shift ) {
									writeResult += '@';
								}
								else {
									writeResult += '2';
								}
							}
							break;	
						case KeyCode.Alpha3 : // 51
							{
								if( Event.current.shift ) {
									writeResult += '#';
								}
								else {
									writeResult += '3';
								}
							}
							break;	
						case KeyCode.Alpha4 : // 52
							{
								if( Event.current.shift ) {
									writeResult += '$';
								}
								else {
									writeResult += '4';
								}
							}
							break;	
						case KeyCode.Alpha5 : // 53
							{
								if( Event.current.shift ) {
									writeResult += '%';
								}
								else {
									writeResult += '5';
								}		
							}
							break;	
						case KeyCode.Alpha6 : // 54
							{
								if( Event.current.shift ) {
									writeResult += '^';
								}
								else {
									writeResult += '6';
								}		
							}
							break;	
						case KeyCode.Alpha7 : // 55
							{
								if( Event.current.shift ) {
									writeResult += '&';
								}
								else {
									writeResult += '7';
								}		
							}
							break;	
						case KeyCode.Alpha8 : // 56
							{
								if( Event.current.shift ) {
									writeResult += '*';
								}
								else {
									writeResult += '8';
								}		
							}
							break;	
						case KeyCode.Alpha9 : // 57
							{
								if( Event.current.shift ) {
									writeResult += '(';
								}
								else {
									writeResult += '9';
								}		
							}
							break;			
						// Colon, Less, Greater, Question and At add nothing; those characters are
						// reached through Shift with Semicolon, Comma, Period, Slash and Alpha2.
						case KeyCode.Colon : //58
							{
							}
							break;		
						// Shift with Semicolon gives ':' and with Equals gives '+', the only route
						// for those characters since Colon and Plus add nothing.
						case KeyCode.Semicolon : //59
							{
								if( Event.current.shift ) {
									writeResult += ':';
								}
								else {
									writeResult += ';';
								}
							}
							break;			
						case KeyCode.Less : //60
							{
							}
							break;		
						case KeyCode.Equals : //61
							{
								if( Event.current.shift ) {
									writeResult += '+';
								}
								else {
									writeResult += '=';
								}
							}
							break;		
						case KeyCode.Greater : //62
							{
							}
							break;		
						case KeyCode.Question : //63
							{
							}
							break;		
						case KeyCode.At : //64
							{
							}
							break;		
						// Brackets and Backslash give '{', '}' and '|' with Shift; '\\' is one
						// backslash character.
						case KeyCode.LeftBracket : //91
							{
								if( Event.current.shift ) {
									writeResult += '{';
								}
								else {
									writeResult += '[';
								}
							}
							break;		
						case KeyCode.Backslash : //92
							{
								if( Event.current.shift ) {
									writeResult += '|';
								}
								else {
									writeResult += '\\';
								}
							}
							break;		
						case KeyCode.RightBracket : //93
							{
								if( Event.current.shift ) {
									writeResult += '}';
								}
								else {
									writeResult += ']';
								}
							}
							break;		
						case KeyCode.Caret : //94
							{
							}
							break;		
						case KeyCode.Underscore : //95
							{
							}
							break;		
						// BackQuote gives '~' with Shift, completing the punctuation keys.
						case KeyCode.BackQuote : //96
							{
								if( Event.current.shift ) {
									writeResult += '~';
								}
								else {
									writeResult += '`';
								}
							}
							break;		
						// Letter case depends only on Shift; Caps Lock is not read, so with it on,
						// unshifted A still gives 'a'.
						case KeyCode.A : //97
							{
								if( Event.current.shift ) {
									writeResult += 'A';
								}
								else {
									writeResult += 'a';
								}
							}
							break;		
						case KeyCode.B : //98
							{
								if( Event.current.shift ) {
									writeResult += 'B';
								}
								else {
									writeResult += 'b';
								}
							}
							break;		
						case KeyCode.C : //99
							{
								if( Event.current.shift ) {
									writeResult += 'C';
								}
								else {
									writeResult += 'c';
								}
							}
							break;		
						case KeyCode.D : //100
							{
								if( Event.current.shift ) {
									writeResult += 'D';
								}
								else {
									writeResult += 'd';
								}
							}
							break;		
						case KeyCode.E : //101
							{
								if( Event.current.shift ) {
									writeResult += 'E';
								}
								else {
									writeResult += 'e';
								}
							}
							break;		
						case KeyCode.F : //102
							{
								if( Event.current.shift ) {
									writeResult += 'F';
								}
								else {
									writeResult += 'f';
								}
							}
							break;		
						case KeyCode.G : //103
							{
								if( Event.current.shift ) {
									writeResult += 'G';
								}
								else {
									writeResult += 'g';
								}
							}
							break;		
						case KeyCode.H : //104
							{
								if( Event.current.shift ) {
									writeResult += 'H';
								}
								else {
									writeResult += 'h';
								}
							}
							break;		
						case KeyCode.I : //105
							{
								if( Event.current.shift ) {
									writeResult += 'I';
								}
								else {
									writeResult += 'i';
								}
							}
							break;		
						case KeyCode.J : //106
							{
								if( Event.current.shift ) {
									writeResult += 'J';
								}
								else {
									writeResult += 'j';
								}
							}
							break;		
						case KeyCode.K : //107
							{
								if( Event.current.shift ) {
									writeResult += 'K';
								}
								else {
									writeResult += 'k';
								}
							}
							break;		
						case KeyCode.L : //108
							{
								if( Event.current.shift ) {
									writeResult += 'L';
								}
								else {
									writeResult += 'l';
								}
							}
							break;		
						case KeyCode.M : //109
							{
								if( Event.current.shift ) {
									writeResult += 'M';
								}
								else {
									writeResult += 'm';
								}
							}
							break;		
						case KeyCode.N : //110
							{
								if( Event.current.shift ) {
									writeResult += 'N';
								}
								else {
									writeResult += 'n';
								}
							}
							break;		
						case KeyCode.O : //111
							{
								if( Event.current.shift ) {
									writeResult += 'O';
								}
								else {
									writeResult += 'o';
								}
							}
							break;		
						case KeyCode.P : //112
							{
								if( Event.current.shift ) {
									writeResult += 'P';
								}
								else {
									writeResult += 'p';
								}
							}
							break;		
						case KeyCode.Q : //113
							{
								if( Event.current.shift ) {
									writeResult += 'Q';
								}
								else {
									writeResult += 'q';
								}
							}
							break;		
						case KeyCode.R : //114
							{
								if( Event.current.shift ) {
									writeResult += 'R';
								}
								else {
									writeResult += 'r';
								}
							}
							break;		
						case KeyCode.S : //115
							{
								if( Event.current.shift ) {
									writeResult += 'S';
								}
								else {
									writeResult += 's';
								}
							}
							break;		
						case KeyCode.T : //116
							{
								if( Event.current.shift ) {
									writeResult += 'T';
								}
								else {
									writeResult += 't';
								}
							}
							break;		
						case KeyCode.U : //117
							{
								if( Event.current.shift ) {
									writeResult += 'U';
								}
								else {
									writeResult += 'u';
								}
							}
							break;		
						case KeyCode.V : //118
							{
								if( Event.current.shift ) {
									writeResult += 'V';
								}
								else {
									writeResult += 'v';
								}
							}
							break;		
						case KeyCode.W : //119
							{
								if( Event.current.shift ) {
									writeResult += 'W';
								}
								else {
									writeResult += 'w';
								}
							}
							break;		
						case KeyCode.X : //120
							{
								if( Event.current.shift ) {
									writeResult += 'X';
								}
								else {
									writeResult += 'x';
								}
							}
							break;		
						case KeyCode.Y : //121
							{
								if( Event.current.shift ) {
									writeResult += 'Y';
								}
								else {
									writeResult += 'y';
								}
							}
							break;		
						case KeyCode.Z : //122
							{
								if( Event.current.shift ) {
									writeResult += 'Z';
								}
								else {
									writeResult += 'z';
								}
							}
							break;
						// Keypad keys ignore Shift and always add their digit or operator.
						case KeyCode.Keypad0 : //256
							writeResult += '0';
							break;
						case KeyCode.Keypad1 : //257
							writeResult += '1';
							break;
						case KeyCode.Keypad2 : //258
							writeResult += '2';
							break;
						case KeyCode.Keypad3 : //259
							writeResult += '3';
							break;
						case KeyCode.Keypad4 : //260
							writeResult += '4';
							break;
						case KeyCode.Keypad5 : //261
							writeResult += '5';
							break;
						case KeyCode.Keypad6 : //262
							writeResult += '6';
							break;
						case KeyCode.Keypad7 : //263
							writeResult += '7';
							break;
						case KeyCode.Keypad8 : //264
							writeResult += '8';
							break;
						case KeyCode.Keypad9 : //265
							writeResult += '9';
							break;
						// KeypadPeriod always adds '.', so numbers with a point can be typed on
						// the keypad without Shift.
						case KeyCode.KeypadPeriod : //266
							writeResult += '.';
							break;
						case KeyCode.KeypadDivide : //267
							writeResult += '/';
							break;
						case KeyCode.KeypadMultiply : //268
							writeResult += '*';
							break;
						case KeyCode.KeypadMinus : //269
							writeResult += '-';
							break;
						case KeyCode.KeypadPlus : //270
							writeResult += '+';
							break;
						// KeypadEnter, like Return, adds nothing and does not clear focus.
						case KeyCode.KeypadEnter : //271
							{
								
							}
							break;
						case KeyCode.KeypadEquals : //272
							writeResult += '=';
							break;
										
					}
					
					// Passes the whole string to CDefine.DebugLog after every key down, even when
					// the key added nothing.
					CDefine.DebugLog(m_strResult);
				}
				else if(Event.current.keyCode == KeyCode.Return) {
					// Reached when a GUI control holds focus; Return is consumed with Use so later
					// GUI code in this pass ignores it, and focus is cleared so later typing goes
					// to this buffer.
					Event.current.Use();
					GUIUtility.keyboardControl = 0;
				}

			// This break ends the switch on event type; key codes not listed above fall through
			// the inner switch with no change.
			break;
		}
	}
	
	
	/// <summary>
	/// Includes full-width and symbol characters that Update cannot type; the class fills the list
	/// but does not read it.
	/// </summary>
	private List<char> m_lstSpecialString = new List<char>();
	public List<char> lstSpecialString { get{return m_lstSpecialString;} set{m_lstSpecialString = value;} }
	
	void MakeSpecialString()
	{
		// Entries are added in a fixed order, so index positions stay the same across instances.
		lstSpecialString.Add('!');
		lstSpecialString.Add('#');
		lstSpecialString.Add('$');
		lstSpecialString.Add('^');
		lstSpecialString.Add('&');
		lstSpecialString.Add('*');
		lstSpecialString.Add('(');
		lstSpecialString.Add(')');
		lstSpecialString.Add('-');
		lstSpecialString.Add('_');
		lstSpecialString.Add('+');
		lstSpecialString.Add('=');
		lstSpecialString.Add('\\');
		lstSpecialString.Add('\"');
		lstSpecialString.Add('\'');
		lstSpecialString.Add(':');
		lstSpecialString.Add(';');
		lstSpecialString.Add('/');
		lstSpecialString.Add('.');
		lstSpecialString.Add(',');
		lstSpecialString.Add('<');
		lstSpecialString.Add('>');
		lstSpecialString.Add('[');
		lstSpecialString.Add(']');
		lstSpecialString.Add('{');
		lstSpecialString.Add('}');
		lstSpecialString.Add('`');
		lstSpecialString.Add('~');
		lstSpecialString.Add('@');
		lstSpecialString.Add('%');
		lstSpecialString.Add('＠');
		lstSpecialString.Add('※');
		lstSpecialString.Add('☆');
		lstSpecialString.Add('★');
		lstSpecialString.Add('→');
		lstSpecialString.Add('←');
		lstSpecialString.Add('♡');
		lstSpecialString.Add('♥');
		lstSpecialString.Add('♨');
		lstSpecialString.Add('☎');
		lstSpecialString.Add('♪');
		lstSpecialString.Add('?');
	}
	
	/// <summary>
	/// The text being built; setting strResult replaces it without the length check that
	/// writeResult applies.
	/// </summary>
	private string m_strResult = string.Empty;
	public string strResult 
	{ 
		get{return m_strResult;} 
		set{m_strResult = value;} 
	}
	
	
	/// <summary>
	/// The setter checks the length before the change, not the new value: with iResultMaxLength 3,
	/// "ab" becomes "abc", then further characters are dropped. Each key adds one character, so the
	/// text stops at exactly the limit.
	/// </summary>
	public string writeResult 
	{ 
		get{return m_strResult;} 
		set{ 
			// Assigning a shorter string also depends on the current length, so at the limit even
			// shrinking through writeResult is refused.
			if( m_strResult.Length < m_iResultMaxLength ) {
				CDefine.DebugLog(m_strResult.Length);
				m_strResult = value;
			}
		} 
	}
	
	
	/// <summary>
	/// Defaults to 0, which makes writeResult refuse every character until a caller sets a positive
	/// limit.
	/// </summary>
	private int m_iResultMaxLength;
	/// <summary>
	/// Changing the limit does not trim text already longer than it.
	/// </summary>
	public int iResultMaxLength { get{return m_iResultMaxLength;}set{m_iResultMaxLength = value;} }

}
