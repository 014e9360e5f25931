/*
 * Holds the argument types passed to Events.MakeGuiWindow. Each nested class carries the data for
 * one kind of window and derives from the empty GuiBaseInformation, so all of them share one base
 * type. Every setter stores its value and returns the same instance, so an argument can be built
 * in one chained expression such as new GuiStateLabelInfo().setString(text).
 */
using UnityEngine;

//вспомогательный класс, содержит классы аргументов для функции-события MakeGuiWindow

public class GuiStructures {
    /// <summary>
    /// Carries no data and only serves as the shared base type of the argument classes.
    /// </summary>
    public class GuiBaseInformation {
    }

    public class GuiTime : GuiBaseInformation {
        /// <summary>
        /// Chooses whether the time window shows the total level time or the time left;
        /// ShowGuiObject sets one of these values and TimeMessage maps it to its own enum.
        /// </summary>
        public enum type {timeTotal,timeToEnd};
        public type Type;

        public GuiTime setType(type tp) {
            Type = tp;
            return this;
        }

    }

    public class GuiSimpleString : GuiBaseInformation {
        public string simpleString;
        /// <summary>
        /// Stays 1 when setScaleCoef is never called.
        /// </summary>
        public int scaleCoef = 1;

        /// <summary>
        /// Returns GuiSimpleString even when called on a subclass, so in a chain such as new
        /// GuiDeathLabelInfo().setString(s) the subclass setters can no longer be reached; call
        /// them before this one.
        /// </summary>
        public virtual GuiSimpleString setString(string state) {
            simpleString = state;
            return this;
        }

        public virtual GuiSimpleString setScaleCoef(int coef) {
            scaleCoef = coef;
            return this;
        }

    }

    /// <summary>
    /// Adds a subtype number and a score to the label text; the score is a float, while the total
    /// windows take their scores as strings.
    /// </summary>
    public class GuiDeathLabelInfo : GuiSimpleString {
        public int subType;
        public float scores;

        public GuiDeathLabelInfo setSubType(int param) {
            subType = param;
            return this;
        }

        public GuiDeathLabelInfo setScore(float param) {
            scores = param;
            return this;
        }

    }

    /// <summary>
    /// Has the same fields as GuiDeathLabelInfo but is a separate type, so a receiver can tell the
    /// two labels apart by type alone.
    /// </summary>
    public class GuiDeathLabelFishInfo : GuiSimpleString {
        public int subType;
        public float scores;

        public GuiDeathLabelFishInfo setSubType(int param) {
            subType = param;
            return this;
        }

        public GuiDeathLabelFishInfo setScore(float param) {
            scores = param;
            return this;
        }

    }

    /// <summary>
    /// Has no fields of its own; the text comes from setString, and the type marks it as a state
    /// label.
    /// </summary>
    public class GuiStateLabelInfo : GuiSimpleString {
    }

    /// <summary>
    /// collectionId stays 0 unless setCollectionId is called.
    /// </summary>
    public class GuiCollectionLabelInfo : GuiSimpleString {
        public int collectionId;

        public GuiCollectionLabelInfo setCollectionId(int id) {
            collectionId = id;
            return this;
        }
    }

    /// <summary>
    /// deadCount is a ready-made string, so the caller does any number formatting.
    /// </summary>
    public class GuiSmallTotalWindowInfo : GuiBaseInformation {
        public string deadCount;
        public GuiSmallTotalWindowInfo setDeadCount(string count) {
            deadCount = count;
            return this;
        }
    }

    /// <summary>
    /// stars is a count, not an index: ScoreWithStars turns on that many star objects, so the value
    /// must not exceed the length of its star list.
    /// </summary>
    public class GuiShowWithStars : GuiBaseInformation {
        public int stars;
        public string score;
        public int Level;

        public GuiShowWithStars setStars(int param) {
            stars = param;
            return this;
        }

        public GuiShowWithStars setScore(string param) {
            score = param;
            return this;
        }

        public GuiShowWithStars setLevel(int param) {
            Level = param;
            return this;
        }
    }

    /// <summary>
    /// Every field is a string that goes to the window as already formatted text; each of the four
    /// categories has a count, a coefficient and a score, and there is one total.
    /// </summary>
    public class GuiTotalWindowInfo : GuiBaseInformation {
        public string deadCount;
        public string fishCount;
        public string bonusCount;
        public string collectionCount;

        public string deadCountCoef;
        public string fishCountCoef;
        public string bonusCountCoef;
        public string collectionCountCoef;

        public string scoreDead;
        public string scoreFish;
        public string scoreBonus;
        public string scoreCollection;

        public string totalScore;

        public GuiTotalWindowInfo setDeadCount(string count) {
            deadCount = count;
            return this;
        }
        public GuiTotalWindowInfo setFishCount(string count) {
            fishCount = count;
            return this;
        }
        public GuiTotalWindowInfo setBonusCount(string param) {
            bonusCount = param;
            return this;
        }
        public GuiTotalWindowInfo setCollectionCount(string param) {
            collectionCount = param;
            return this;
        }

        public GuiTotalWindowInfo setDeadCountCoef(string param) {
            deadCountCoef = param;
            return this;
        }
        public GuiTotalWindowInfo setFishCountCoef(string param) {
            fishCountCoef = param;
            return this;
        }
        public GuiTotalWindowInfo setBonusCountCoef(string param) {
            bonusCountCoef = param;
            return this;
        }
        public GuiTotalWindowInfo setCollectionCountCoef(string param) {
            collectionCountCoef = param;
            return this;
        }

        public GuiTotalWindowInfo setScoreDead(string param) {
            scoreDead = param;
            return this;
        }
        public GuiTotalWindowInfo setScoreFish(string param) {
            scoreFish = param;
            return this;
        }
        public GuiTotalWindowInfo setScoreBonus(string param) {
            scoreBonus = param;
            return this;
        }
        public GuiTotalWindowInfo setScoreCollection(string param) {
            scoreCollection = param;
            return this;
        }

        public GuiTotalWindowInfo setTotalScore(string param) {
            totalScore = param;
            return this;
        }

    }

    /// <summary>
    /// Holds reward data: an id, a name and a description. ShowGuiObject fills in only the id.
    /// </summary>
    public class GuiSimpleRegardShow : GuiBaseInformation {

        public int id;
        public string name;
        public string description;

        public GuiSimpleRegardShow setId(int _id) {
            id = _id;
            return this;
        }

        public GuiSimpleRegardShow setName(string _name) {
            name = _name;
            return this;
        }

        public GuiSimpleRegardShow setDescription(string _description) {
            description = _description;
            return this;
        }
    }

    public class GuiRegardShow : GuiBaseInformation {
       
        public int id;
        public string name;
        public string description;
        /// <summary>
        /// This extra text field is the only difference from GuiSimpleRegardShow.
        /// </summary>
        public string nextCondition;

        public GuiRegardShow setId(int _id) {
            id = _id;
            return this;
        }

        public GuiRegardShow setName(string _name) {
            name = _name;
            return this;
        }

        public GuiRegardShow setDescription(string _description) {
            description = _description;
            return this;
        }

        public GuiRegardShow setNextCondition(string _nextCondition) {
            nextCondition = _nextCondition;
            return this;
        }
    }
}
