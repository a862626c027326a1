/*
 * Holds the location and school lookup data for the education settings. Provinces and cities are
 * read from a bundled JSON resource, with cities grouped by province id, while callers fill the
 * district and school lists from network replies. The nested classes are plain records, built
 * either from explicit values or from a LitJson object.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class LocationAndSchoolData  {

    public List<ProvinceData> ProvinceList = new List<ProvinceData>();
    public Dictionary<int, List<CityData>> CityDic = new Dictionary<int, List<CityData>>();
    public List<DistrictData> DistrictList = new List<DistrictData>();

    public List<SchoolData> SchoolList = new List<SchoolData>();

    /// <summary>
    /// Linear search; an unknown id returns an empty string.
    /// </summary>
    public string GetProvinceNameByProvinceId(int provinceId)
    {
        foreach(ProvinceData pd in ProvinceList)
        {
            if (pd.ProvinceID == provinceId)
                return pd.ProvinceName;
        }
        return string.Empty;
    }

    //读取文件
    public void ReadLocationFile()
    {
        // Clearing first lets the file be read again without duplicating entries.
        ProvinceList.Clear();
        CityDic.Clear();

        // The resource must contain a province array of provinceId/provinceName objects and a city
        // array of provinceId/cityId/cityName objects.
        string jsonText = Resources.Load<TextAsset>("Data/Location").text;
        JsonData jd = JsonMapper.ToObject(jsonText);
        JsonData pjd = jd["province"];
        for (int i = 0;i < pjd.Count; i++)
        {
            ProvinceList.Add(new ProvinceData((int)pjd[i]["provinceId"], (string)pjd[i]["provinceName"]));
        }
        JsonData cjd = jd["city"];
        for(int i = 0; i < cjd.Count;i++)
        {
            List<CityData> cds = null;
            CityData cd = new CityData((int)cjd[i]["provinceId"],(int)cjd[i]["cityId"], (string)cjd[i]["cityName"]);
            // The first city of a province creates that province's list, and later cities with the
            // same province id are appended in file order.
            if (CityDic.TryGetValue(cd.ProvinceID, out cds))
            {
                cds.Add(cd);
            }
            else
            {
                cds = new List<CityData>();
                cds.Add(cd);
                CityDic.Add(cd.ProvinceID, cds);
            }
        }
    }

    /// <summary>
    /// Returns null, not an empty list, when the province has no cities. The returned list is the
    /// stored one, so changing it changes the cache.
    /// </summary>
    public List<CityData> GetCitysByProvinceId(int provinceID)
    {
        List<CityData> cds = null;
        CityDic.TryGetValue(provinceID, out cds);
        return cds;
    }


    public class ProvinceData
    {
        public int ProvinceID;
        public string ProvinceName;
        public ProvinceData(int provinceID,string provinceName)
        {
            ProvinceID = provinceID;
            ProvinceName = provinceName;
        }
    }

    public class CityData
    {
        public int ProvinceID;
        public int CityID;
        public string CityName;
        public CityData(int provinceId,int cityID,string cityName)
        {
            ProvinceID = provinceId;
            CityID = cityID;
            CityName = cityName;
        }
    }

    public class DistrictData
    {
        public int DistrictID;
        public string DistrictName;

        public DistrictData(JsonData data)
        {
            DistrictID = (int)data["districtId"];
            DistrictName = (string)data["name"];
        }
    }

    public class SchoolData
    {
        public string SchoolID;
        public string SchoolName;
        public int CountryID;
        public int ProvinceID;
        public int CityID;
        public int DistrictID;
        public int OwnPhase;
        /// <summary>
        /// Each cast must match the JSON type: school_id is read as a string, and the other ids as
        /// integers.
        /// </summary>
        public SchoolData(JsonData jd)
        {
            SchoolID = (string)jd["school_id"];
            SchoolName = (string)jd["school_name"];
            CountryID = (int)jd["countryId"];
            ProvinceID = (int)jd["provinceId"];
            CityID = (int)jd["cityId"];
            DistrictID = (int)jd["districtId"];
            OwnPhase = (int)jd["ownPhase"];
        }
    }
}
