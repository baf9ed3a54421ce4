/*
 * Input field with a clear button, a focus-colored underline and an optional countdown label.
 * SetInputType chooses the controller page, the maximum length, the keyboard type and a character
 * restriction, and moves the current text into the prompt. The text color and the clear button
 * follow whether the field has text. SetTextTime starts a once-per-second countdown, and when it
 * ends TimeOut becomes true.
 */
using UnityEngine;
using FairyGUI;

namespace melnera
{
    public class UITextInput : GComponent
    {
        public const string URL = "ui://CommonPackage/InputText";

        public enum InputType
        {
            Phone,
            CheckCode,
            NameInput,
            ImageCode,
        }

        /// <summary>
        /// defaultColor is the text color while the field is empty, and changeColor applies once
        /// text is entered.
        /// </summary>
        Color defaultColor = new Color(0.894f, 0.902f, 0.945f);
        Color changeColor = new Color(0.192f, 0.215f, 0.247f);

        public GTextInput textInput;
        GButton crossBtn;

        private bool hasText;
        private string defaultTxt;

        Controller controller;

        GTextField textTime;
        Controller textTimeCtr;

        public GGraph underline;

        int m_timeCount;

        bool m_timeOut;

        Color lineColor;

        bool isBut;

        InputType _InputType;

        public enum InputLimitLength
        {
            IphoneByteLength = 11,
            NameByteLength = 12,
        }

        public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
        {
            base.ConstructFromXML(cxml);
            textInput = GetChild("title").asTextInput;
            crossBtn = GetChild("CrossBtn").asButton;
            textTime = GetChild("textTime").asTextField;
            controller = GetController("InputTypeCtr");
            textTimeCtr = GetController("TextTimeCtr");
            underline = GetChild("n4").asGraph;

            ui_valueCross = GetChild("visbleCross").asGroup;
            // Saves the underline's designed color so focus-out can restore it after the yellow
            // focus color.
            lineColor = underline.color;
            crossBtn.visible = false;
            hasText = false;
            textInput.color = defaultColor;
            textInput.onFocusIn.Set(() =>
            {
                underline.color = Color.yellow;
                if (!string.IsNullOrEmpty(textInput.text) )
                {
                    crossBtn.visible = true;
                }

            });
            textInput.onFocusOut.Set(() =>
           {
              
               underline.color = lineColor;
               crossBtn.visible = false;
               
           });
            textInput.onChanged.Set(() =>
            {
                this.hasText = !string.IsNullOrEmpty(this.textInput.text) ;
                this.SetColor();
                this.crossBtn.visible = this.hasText;

                // onSubmit is set inside onChanged, so it is attached only after the first change.
                // Set replaces the handler, so repeated changes do not stack copies.
                textInput.onSubmit.Set(() =>
                {
                    this.hasText = !string.IsNullOrEmpty(this.textInput.text) ;
                    this.SetColor();
                    this.crossBtn.visible = this.hasText;
                }
                );
            }
            );
            crossBtn.onClick.Set(() =>
            {
                this.hasText = false;
                this.crossBtn.visible = this.hasText;
                this.textInput.text = string.Empty;
                this.SetColor();
            }
            );

            ui_valueCross.visible = true;
            ui_valueCross.visible = false;
        }
        //输入的文本
        public string Text 
        {
            get {  return this.textInput.text; }
            set {  this.textInput.text = value;  }
        }

        GGroup ui_valueCross;

        public bool TimeOut
        {
            get { return m_timeOut; }
        }

        /// <summary>
        /// Shows the countdown page and starts a timer that runs Second times. With 3, the label
        /// shows 3, then the ticks show 3, 2 and 1; after the third tick m_timeCount is 0, TimeOut
        /// turns true and the label page returns to 0.
        /// </summary>
        public void SetTextTime(int Second)
        {
            m_timeOut = false;
            textTimeCtr.SetSelectedIndex(1);
            m_timeCount = Second;

            textTime.SetVar("value", m_timeCount.ToString()).FlushVars();

            Timers.inst.Add(1, Second, OnCountdownTick);
        }

        void OnCountdownTick(object o)
        {

            textTime.SetVar("value", m_timeCount.ToString()).FlushVars();
            m_timeCount--;
            if(m_timeCount <=0)
            {
                m_timeOut = true;
                textTimeCtr.SetSelectedIndex(0);
                // With Second of 0 the timer repeats without end, so this Remove is what stops it
                // after the first tick.
                Timers.inst.Remove(OnCountdownTick);
            }
        }

        public override void Dispose()
        {
            m_timeOut = false;
            // Stops a running countdown so no tick reaches the disposed text field.
            Timers.inst.Remove(OnCountdownTick);
            base.Dispose();
        }

        public void SetColor()
        {
            if (this.hasText)
            {
                this.textInput.color = this.changeColor;
            }
            else
            {
                this.textInput.color = this.defaultColor;
            }
        }

        public void SetInputType(InputType inputType)
        {
            // The enum value is used as the InputTypeCtr page, so the enum order must match the
            // pages.
            controller.SetSelectedIndex((int)inputType);
            _InputType = inputType;

            if (inputType == InputType.Phone)
            {
                this.textInput.maxLength = (int)InputLimitLength.IphoneByteLength;
                this.textInput.keyboardType = 4;
            }
            if (inputType == InputType.NameInput)
            {
                this.textInput.maxLength = (int)InputLimitLength.NameByteLength;
            }
            if (inputType == InputType.CheckCode || inputType == InputType.ImageCode)
            {
                this.textInput.maxLength = 4;
                this.textInput.keyboardType = 4;
            }


            // The text from the designer becomes the prompt, and then the field is emptied. This
            // means it must run while the designed text is still in the field; a second call would
            // leave the prompt empty.
            this.textInput.promptText = textInput.text;
            this.defaultTxt = this.textInput.promptText;

            this.textInput.text = string.Empty;

            SetRexMatch();
        }

        void SetRexMatch()
        {
            string rex = null;

            // Switches on the controller page, which SetInputType has just set to the enum value.
            switch (controller.selectedIndex)
            {

                //数字
                case (int)InputType.Phone:
                    rex = "^[0-9]*$";
                    break;
                //数字加字母
                case (int)InputType.CheckCode:
                    rex = "^[A-Za-z0-9]+$";
                    break;
                case (int)InputType.NameInput:
                    //中文加数字
                    rex = "^[一-龥A-Za-z0-9]+$";
                    break;
                case (int)InputType.ImageCode:
                    //数字加字母
                    rex = "^[A-Za-z0-9]+$";
                    break;
                default:
                    break;
            }

            // A null restriction, which any other page gets, lets every character through.
            this.textInput.restrict = rex;

        }

        public static UITextInput CreateInstance()
        {
            return UIPackage.CreateObject("CommonPackage", "InputText") as UITextInput;
        }
    }
}
