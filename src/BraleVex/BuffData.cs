/*
 * Stores float values keyed by attribute id in two parallel arrays, one of ids and one of values,
 * kept aligned by index. setAttribute appends a new id and then writes its value at that index.
 * resetAllAtt clears both arrays together so they stay aligned.
 */
using ralderix;
using System.Collections.Generic;

namespace BraleVex {
	public class BuffData {
		/// <summary>
		/// A single static instance; any change made to it is seen by every user.
		/// </summary>
		public static BuffData ZERO = new BuffData();

		private const int ID_ATT_ID = 0;
		private const int ID_ATT_VALUE = 1;

		private IntArrayString mAttributesId;
		private FloatArrayString mAttributesValue;
		
		public BuffData() {
			this.mAttributesId = IntArrayString.create(ID_ATT_ID, -1);
			this.mAttributesValue = FloatArrayString.create(ID_ATT_VALUE, 0);
		}
		
		/// <summary>
		/// Sums the values of all the given ids, so getAttribute(1, 2) returns the two values added
		/// together.
		/// </summary>
		public float getAttribute(params int[] pIds) {
			float result = 0;
			for (int i = 0; i < pIds.Length; i ++) {
				result += mAttributesValue.getValueAt(mAttributesId.getIndexOf(pIds[i]));
			}
			return result;
		}
		
		public BuffData setAttribute(int pId, float pValue) {
			if (!hasAtt(pId)) {
				mAttributesId.addValue(pId);
			}
			int index = mAttributesId.getIndexOf(pId);
			mAttributesValue.setValueAt(index, pValue);
			return this;
		}
		
		private BuffData addAttribute(int pId, float pValueAdd) {
			return setAttribute(pId, getAttribute(pId) + pValueAdd);
		}
		
		public List<int> getAttIdList() {
			return mAttributesId.listValues();
		}
		
		public List<float> getAttValueList() {
			return mAttributesValue.listValues(); 
		}

		/// <summary>
		/// Counts only positive values; zero and negative entries are ignored, the same test
		/// hasBuffEffect uses.
		/// </summary>
		public int getTotalBuffEffect() {
			int count = 0;
			List<float> valueList = mAttributesValue.listValues();
			for (int i = 0, len = valueList.Count; i < len; i++) {
				if (valueList[i] > 0) {
					count++;
				}
			}
			return count;
		}
		
		public bool hasBuffEffect() {
			List<float> valueList = mAttributesValue.listValues();
			for (int i = 0, len = valueList.Count; i < len; i++) {
				if (valueList[i] > 0) {
					return true;
				}
			}
			return false;
		}
		
		public void resetAllAtt() {
			mAttributesId.clearValue();
			mAttributesValue.clearValue();
		}
		
		public bool hasAtt(int pId) {
			return mAttributesId.getIndexOf(pId) >= 0;
		}
		
		/// <summary>
		/// Adds onto existing values instead of replacing them.
		/// </summary>
		public void addAllAttributes(BuffData pData) {
			List<int> ids = pData.getAttIdList();
			for (int i = 0, len = ids.Count; i < len; i++) {
				int id = ids[i];
				addAttribute(id, pData.getAttribute(id));
			}
		}

		/// <summary>
		/// Overwrites this buff's value with the other buff's value scaled by 1 + pSCale. A scale
		/// of 0 copies it exactly, and 0.5 gives 1.5 times the value.
		/// </summary>
		public void copyAttribulte(int pId, BuffData pOther, float pSCale = 0) {
			float v = pOther.getAttribute(pId);
			setAttribute(pId, v * (1 + pSCale));
		}
		
		public void copyAllAttributes(BuffData pData, float pScale) {
			List<int> ids = pData.getAttIdList();
			for (int i = 0, len = ids.Count; i < len; i++) {
				int id = ids[i];
				copyAttribulte(id, pData, pScale);
			}
		}

		public void printInfo() {

		}
	}
}
